/*
 * Start, Stop and Reset are overridden to do nothing, so the base behaviour runs only through
 * RealStart, RealStop and RealReset.
 */
namespace XEL.GUI
{
    public class ManualSpeedMonitor : SpeedMonitor
    {
        public ManualSpeedMonitor(string n) : base(n) { }
        public override void Start()
        {
        }
        public override void Stop()
        {
        }
        public override void Reset()
        {
        }
        public void RealStart()
        {
            base.Start();
        }
        public void RealStop()
        {
            base.Stop();
        }
        public void RealReset()
        {
            base.Reset();
        }
    }
}
