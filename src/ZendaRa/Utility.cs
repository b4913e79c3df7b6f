namespace ZendaRa
{
    public static class Utility
    {
        //屏幕宽高比
        public static float DeviceAspect;
    }
}
