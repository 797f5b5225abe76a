// Stand-in for the shell's splash screen: it counts the windows still starting up (Increment/Decrement) and is
// shown while the count is above zero.
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using System.Collections.Generic;

namespace Daltetec.Pelriro.Client.Core.Infrastructure
{
    public class SplashScreen : ISplashScreen
    {
        private readonly List<IWindow> _Children = new List<IWindow>();
        private int _Count;

        public bool IsShown
        {
            get { return _Count > 0; }
        }

        public bool AnimationEnabled { get; set; }

        public void Increment()
        {
            _Count++;
        }

        public void Decrement()
        {
            if (_Count > 0)
            {
                _Count--;
            }
        }

        public void Run()
        {
            Increment();
        }

        public void AddChild(IWindow child)
        {
            _Children.Add(child);
        }
    }
}
