namespace ZendaRa
{
    /// <summary>
    /// 飘字的飘动方向
    /// </summary>
    public enum FloatDirection
    {
        LEFT,
        CENTER,
        RIGHT
    }
}
