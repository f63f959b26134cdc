/*
 * A ContentControl that re-picks its ContentTemplate whenever its Content changes, by calling
 * SelectTemplate. MainListboxitemTemplateSelector chooses between two templates by reading a named
 * property of the item through reflection.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MicroGrid.TemplateSelector
{
    public abstract class DataTemplateSelector : ContentControl
    {
        public virtual DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return null;
        }
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            // Runs after the base has processed the change. The base SelectTemplate returns null,
            // which leaves no template.
            ContentTemplate = SelectTemplate(newContent, this);
        }
    }
    public class MainListboxitemTemplateSelector : DataTemplateSelector
    {
        #region 属性
        public DataTemplate MainTemplate { get; set; }//第一次加载模板
        public DataTemplate TailTemplate { get; set; }//翻页加载数据
        public string PropertyToType { get; set; }//判断条件的类型
        public string PropertyValueMain { get; set; }//条件类型值

        #endregion

        public override DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            Performance.ElvatecBaseItem Item = item as Performance.ElvatecBaseItem;
            if (Item == null)
            {
                return base.SelectTemplate(item, container);
            }
            Type itemType = Item.GetType();
            System.Reflection.PropertyInfo Pro = itemType.GetProperty(PropertyToType);
            // Example: with PropertyToType "Type" and PropertyValueMain "Main", a RingItem whose
            // Type is "Main" gets MainTemplate and one whose Type is "Tail" gets TailTemplate. Any
            // other value also gets TailTemplate.
            if (Pro.GetValue(Item, null).ToString() == PropertyValueMain)
            {
                return MainTemplate;
            }
            else
            {
                return TailTemplate;
            }
        }
    }
}
