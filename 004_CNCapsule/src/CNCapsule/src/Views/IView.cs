/*
 * Declares the contract that every main-window view implements, so callers can drive any view the
 * same way. This covers its life cycle (show, hide, resume, exit, dispose), layout and content
 * refresh, item selection and paging, the indicator and item-count tags, far-field voice commands
 * and wake-up changes, buttons forwarded from the response view, and the result code it reports. A
 * callback delegate that takes one object is declared alongside it.
 */
using Tizen.TV.Service.CNCapsule;

namespace Tizen.TV.Service.CNCapsule
{
    public delegate void _EventHandler(object o);

    /// <summary>
    /// MainWindow View接口，View基类都需要附加的方法
    /// </summary>
    internal interface IView
    {
        //展示view
        void ShowView();
        //隐藏view
        void HideView();
        //更新界面
        void UpdateLayout();
        //摧毁view
        void Dispose();
        //单一View退出
        void Exit();
        //View从上屏幕回来后继续的操作
        void Resume();
        //在此返回View类型，如音乐搜索view中的列表标题，则返回Music_Title，不要包含多余标志
        string GetViewType();
        //发送结果状态码
        CommonDefine.ViewResultType Result();
        
        /// <summary>
        /// Callers that omit the argument pass an empty string, and each implementation decides
        /// what an empty title means.
        /// </summary>
        void UpdateView(string specifiedSearchTitleStr = "");
        //当需要选中列表下标为 X 的item时，由此方法交由具体实现
        void Select();

        //当需要执行翻页操作时，由此方法交由具体实现
        void OperatePage();

        //显示指示灯，告诉用户

        void ShowIndicator();

        //收起指示灯，避免在唤起体验中不友好
        void HideIndicator();

        //显示小标签，相关联的item上会显示item数量
        void UpdateVisibleItemNumTag(bool isShowTag = true);

        //进入列表页面后，远场取消也可发挥响应，相关操作由具体的View实现
        bool HandleFarFieldCmd(CommonDefine.FarFieldCmd cmd, string extraParam = "");

        //由responseView发送过来的命令
        void HandleBtnFromResView(string keyPressedName);

        /// <summary>
        /// 远场被唤醒/超时关闭时，由于对话可能复杂，需要更新具体View界面的tips
        /// </summary>
        /// <param name="isWakeUp"></param>
        void HandleFarFieldWakeUp(bool isWakeUp);

    }
}
