/*
 * Posts a comment for the app named by the page's appid query value. A send click disables the
 * button, opens the waiting popup and starts the request. The callback may run off the UI thread,
 * so it switches to the dispatcher to close the popup, re-enable the button and act on the result.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using Performace;
using MicroGrid.NetWrorkRequest;
using MicroGrid.ElvatecBase.Comment;

namespace MicroGrid.Page
{
    public partial class Comment : PhoneApplicationPage
    {
        private CommentResult commentBase;

        // 构造函数
        public Comment()
        {
            InitializeComponent();
        }

        // 点击发送按钮：为页面的appid发表评论
        private void sendButton_Click(object sender, RoutedEventArgs e)
        {
            commentBase = new CommentResult();
            // The QueryString indexer throws KeyNotFoundException when the page was opened without
            // an appid value.
            commentBase.AppId = NavigationContext.QueryString["appid"];
            commentBase.RplContent = commentText.Text;

            // A disabled button raises no Click, so a second tap cannot start another request
            // while this one is pending.
            sendButton.IsEnabled = false;
            waitingPop.IsOpen = true;
            NetWrokRequest.StartDowload(commentBase, 1, new HandleException(commentHandleException), 1, null);
        }

        // 评论的结果在CommentResult的Result和Resultmsg中：1 成功，-1 服务器拒绝；否则请求失败
        private void commentHandleException(ReturenStorage resultobj)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                waitingPop.IsOpen = false;
                sendButton.IsEnabled = true;
                if (commentBase.Result == 1)
                {
                    MessageBox.Show(commentBase.Resultmsg);
                    NavigationService.GoBack();
                }
                else if (commentBase.Result == -1)
                {
                    MessageBox.Show(commentBase.Resultmsg);
                }
                else
                {
                    NetWrokRequest.addNextPageResult(resultobj);
                }
            });
        }
    }
}
