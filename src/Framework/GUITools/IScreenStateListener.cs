namespace DorreMex.Framework.GUITools
{
    /// <summary>
    /// Told by a UIFlowScreen when its animator reaches the shown or hidden state.
    /// </summary>
    public interface IScreenStateListener
    {
        void OnScreenShown(UIFlowScreen screen);
        void OnScreenHidden(UIFlowScreen screen);
    }
}
