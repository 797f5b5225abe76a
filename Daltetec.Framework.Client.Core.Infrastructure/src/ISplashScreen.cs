/*
 * Declares a splash screen with increment and decrement calls, switchable animation, a run call
 * and child windows that can be added.
 */
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface ISplashScreen
    {
        void Increment();
        void Decrement();

        bool AnimationEnabled { get; set; }

        void Run();
        void AddChild(IWindow child);
    }
}
