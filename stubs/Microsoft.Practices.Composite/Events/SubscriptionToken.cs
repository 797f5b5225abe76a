// Stand-in for Prism 2: Microsoft.Practices.Composite.Events.SubscriptionToken, the handle of one event
// subscription.
using System;

namespace Microsoft.Practices.Composite.Events
{
    public class SubscriptionToken : IEquatable<SubscriptionToken>
    {
        private readonly Guid _Token = Guid.NewGuid();

        public bool Equals(SubscriptionToken other)
        {
            return other != null && other._Token == _Token;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SubscriptionToken);
        }

        public override int GetHashCode()
        {
            return _Token.GetHashCode();
        }
    }
}
