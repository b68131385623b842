/*
 * Global debug drawing switches. RePaint reads true only while All is also on, so setting RePaint
 * alone has no effect until All is set.
 */
namespace XEL.GUI.Debug
{
    public static class Draw
    {
        public static bool All
        {
            get { return _all; }
            set { _all = value; }
        }
        public static bool RePaint
        {
            get { return _all && _paint; }
            set { _paint = value; }
        }
        private static bool _paint = false;
        private static bool _all = false;
        
        public static IColor RePaintColor = HSL.Red.Fade(-0.5f);
    }
}
