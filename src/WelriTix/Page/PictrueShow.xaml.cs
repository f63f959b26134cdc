/*
 * Page that shows screenshots in a pivot. The caller sets detaiSoftBase before navigating here,
 * and OnNavigatedTo binds it to the pivot. It also reads the optional defualtItem query value into
 * pivotIndex. When the pivot loads, it selects that index if the index is in range and attaches
 * the location indicator. Leaving the page resets pivotIndex to -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

using MicroGrid.ElvatecBase;
using MicroGrid;
namespace WelriTix.Page
{
    public partial class PictrueShow : PhoneApplicationPage
    {
        public MicroGrid.ElvatecBase.DetailSoftBase.Screenshot detaiSoftBase = null;
        public int pivotIndex = -1; //pivot的位置信息

        public PictrueShow()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
 	         base.OnNavigatedFrom(e);
             // The reset means a later visit without defualtItem starts at the first item.
             pivotIndex = -1;
        }
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {

 	        base.OnNavigatedTo(e);
            adsPitvot.DataContext = detaiSoftBase;

            //图片索引
            IDictionary<string, string> QueryUri = this.NavigationContext.QueryString;
            if (QueryUri.ContainsKey("defualtItem")) //取得位置信息
            {
                // int.Parse throws if the query value is not numeric.
                pivotIndex = int.Parse(QueryUri["defualtItem"]);
            }

        }

        private void adsPitvot_Loaded(object sender, RoutedEventArgs e)
        {
           Pivot pivot = sender as Pivot;
           if (pivot == null)
           {
               return;
           }

           // Index 0 is skipped because the pivot already starts there. Example: with 5 items,
           // index 3 selects the fourth item, while 5 or -1 leave the selection unchanged.
           if (this.pivotIndex > 0 && this.pivotIndex < this.detaiSoftBase.Items.Count)
           {
               pivot.SelectedIndex = this.pivotIndex; 
           }
            
            //位置指示控件可能尚未定义
           if (this.PivotLocationView != null && this.adsPitvot != null)
           {
               this.PivotLocationView.Source = this.adsPitvot;
           }

         }
    }
}
