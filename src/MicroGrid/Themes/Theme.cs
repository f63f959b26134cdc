/*
 * Keeps one Theme per skin and a single shared CurrentTheme whose background and title brushes the
 * UI reads. ChangeSkin maps a number to a skin. That skin's Turn method builds fresh brushes,
 * stores them on the skin's instance, copies them into CurrentTheme and records the index in
 * isCurrent. CurrentTheme stays the same object and its brushes are dependency properties, so
 * anything bound through cuTheme sees new brushes without being rebound. Until ChangeSkin is first
 * called, CurrentTheme has null brushes and IsCurrent reads 0.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using System.Windows.Media.Imaging;
using System.Reflection;

namespace MicroGrid.Themes
{
    public class Theme : DependencyObject
    {
        #region 静态变量
        /// <summary>
        /// Index of the skin applied last, from 0 to 4, as set by the Turn methods.
        /// </summary>
        private static int isCurrent;
        private static Theme DefaultTheme = new Theme();//应用主题
        private static Theme PinkTheme = new Theme();
        private static Theme BlackTheme = new Theme();
        private static Theme BlueTheme = new Theme();
        private static Theme PockTheme = new Theme();
        /// <summary>
        /// This object is never replaced, only overwritten by copy, so references taken through
        /// cuTheme stay valid across skin changes.
        /// </summary>
        private static Theme CurrentTheme = new Theme();//当前的皮肤

        /// <summary>
        /// Each Turn method builds a new ImageBrush from a relative image URI and a new title brush
        /// on every call, so switching back to a skin does not reuse its earlier brushes.
        /// </summary>
        private static void TurnDefaulet() //水晶蓝
        {
            ImageBrush back = new ImageBrush();
            back.ImageSource = new BitmapImage(new Uri("/Icon/groundback.png", UriKind.Relative));
            DefaultTheme.TitleBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            DefaultTheme.BackBrush = back;

            CurrentTheme.copy(DefaultTheme);
            isCurrent = 0;
        }
        private static void TurnPink()  //粉红色
        {
            ImageBrush back = new ImageBrush();
            back.ImageSource = new BitmapImage(new Uri("/Icon/groundback_03.jpg", UriKind.Relative));
            PinkTheme.BackBrush = back;
            PinkTheme.TitleBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));

            CurrentTheme.copy(PinkTheme);
            isCurrent = 1;
        }
        private static void TurnBlack() //黑色
        {
            ImageBrush back = new ImageBrush();
            back.ImageSource = new BitmapImage(new Uri("/Icon/groundback_04.jpg", UriKind.Relative));
            BlackTheme.BackBrush = back;
            // The black skin is the only one with a white title brush; all the others use opaque
            // black.
            BlackTheme.TitleBrush = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));

            CurrentTheme.copy(BlackTheme);
            isCurrent = 2;
        }
        private static void TurnBlue()  //蓝色科技
        {
            ImageBrush back = new ImageBrush();
            back.ImageSource = new BitmapImage(new Uri("/Icon/groundback_01.jpg", UriKind.Relative));
            BlueTheme.BackBrush = back;
            BlueTheme.TitleBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));

            CurrentTheme.copy(BlueTheme);
            isCurrent = 3;

        }
        private static void TurnPock()  //拍痴体
        {
            ImageBrush back = new ImageBrush();
            back.ImageSource = new BitmapImage(new Uri("/Icon/groundback_02.jpg", UriKind.Relative));
            PockTheme.BackBrush = back;
            PockTheme.TitleBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));

            CurrentTheme.copy(PockTheme);
            isCurrent = 4;
        }
        public static int IsCurrent
        {
            get { return isCurrent; }
        }//判断当前


        #endregion
        #region 静态方法
        /// <summary>
        /// Values 1 to 4 pick pink, black, blue and the TurnPock skin. Any other value, including 0
        /// or a negative number, falls back to the default skin; for example, ChangeSkin(7) leaves
        /// IsCurrent at 0.
        /// </summary>
        public static void ChangeSkin(int style)
        {
            switch (style)
            {
                case 1:
                    Theme.TurnPink();
                    break;
                case 2:
                    Theme.TurnBlack(); break;
                case 3:
                    Theme.TurnBlue();
                    break;
                case 4:
                    Theme.TurnPock();
                    break;
                default:
                    Theme.TurnDefaulet();
                    break;
            }
        }
        #endregion

        #region 静态属性
        public static Theme cuTheme
        {
            get { return CurrentTheme; }
        }
        #endregion

        #region 静态依赖创建
        /// <summary>
        /// Both brushes are registered with a null default and no change callback, so an unset
        /// brush reads as null.
        /// </summary>
        public static DependencyProperty BackBrushProperty = DependencyProperty.Register("BackBrush", typeof(Brush), typeof(Theme), new System.Windows.PropertyMetadata(null, null));
        public static DependencyProperty TitleBrushProperty = DependencyProperty.Register("TitleBrush", typeof(Brush), typeof(Theme), new System.Windows.PropertyMetadata(null, null));
        #endregion

        #region 实例属性
        public Brush BackBrush
        {
            get { return (Brush)this.GetValue(Theme.BackBrushProperty); }
            set { this.SetValue(Theme.BackBrushProperty, value); }
        }
        public Brush TitleBrush
        {
            get { return (Brush)this.GetValue(Theme.TitleBrushProperty); }
            set { this.SetValue(Theme.TitleBrushProperty, value); }
        }
        #endregion

        #region 实例方法
        /// <summary>
        /// Copies every public writable property of source onto this instance; here that is BackBrush
        /// and TitleBrush. The brush objects are shared, not duplicated.
        /// </summary>
        public void copy(Theme source)
        {
            MemberInfo[] members = source.GetType().GetMembers();
            foreach (MemberInfo member in members)
            {
                if (member is PropertyInfo)
                {
                    PropertyInfo pro = member as PropertyInfo;
                    // Read-only public properties are skipped because they cannot be set; these
                    // include Dispatcher, inherited from DependencyObject, and the static
                    // IsCurrent and cuTheme.
                    if (pro.CanWrite)
                    {
                        // Setting through the CLR property goes to SetValue, so bindings on this
                        // instance are notified of the new brush.
                        pro.SetValue(this, pro.GetValue(source, null), null);
                    }
                }
            }
        }
        #endregion

    }
}
