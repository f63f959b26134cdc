using System;

namespace PhoneInfo
{
    /// <summary>
    /// 包含弹出窗口处理程序的返回结果的数据
    /// </summary>
    /// <typeparam name="TPopUpResult">
    /// 弹出窗口的类型返回值。
    /// </typeparam>
    public class PopUpEventArgs<T, TPopUpResult> : EventArgs
    {
        /// <summary>
        /// 获取或设置弹出窗口的处理结果。
        /// </summary>
        public TPopUpResult PopUpResult { get; set; }

        /// <summary>
        /// 获取或设置错误的数据处理程序。
        /// </summary>
        public Exception Error { get; set; }

        /// <summary>
        /// 获取或设置进程结果。
        /// </summary>
        public T Result { get; set; }      
    }
}
