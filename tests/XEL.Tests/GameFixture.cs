using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using XEL.Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace XEL.Tests
{
    /// <summary>
    /// One example game for every test that needs a device or the GUI. The GL context belongs to
    /// the thread that made it, so all work on the game runs on that one thread through Run.
    /// </summary>
    public class GameFixture : IDisposable
    {
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        readonly Thread thread;
        public ExampleGame Game;

        public GameFixture()
        {
            thread = new Thread(() => { foreach (var action in work.GetConsumingEnumerable()) action(); });
            thread.Start();
            Run(() => { Game = new ExampleGame(); Game.RunOneFrame(); });
        }

        public void Run(Action action)
        {
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            error?.Throw();
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Game.RunOneFrame();
        }

        public void Dispose()
        {
            Run(() => Game.Dispose());
            work.CompleteAdding();
            thread.Join();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
