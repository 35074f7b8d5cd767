namespace DorreMex.Photosphere
{
    /// <summary>
    /// Indexes the states of a PanoramaScrollListElement; the scroll state comes first, since every
    /// element starts in state 0.
    /// </summary>
    public enum ScrollListElementState
    {
        ScrollListElement = 0,
        ActiveElement,
        InactiveElement,
    }
}
