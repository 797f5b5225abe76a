// Stand-in for Enterprise Library 5: Microsoft.Practices.EnterpriseLibrary.Common.Configuration.Unity.ReaderWriterLockExtension,
// a Unity container extension that holds the lock guarding changes to the container's configuration. Here no
// configuration source changes the container later, so nothing takes the lock; callers may still read its state.
using System.Threading;
using Microsoft.Practices.Unity;

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration.Unity
{
    public class ReaderWriterLockExtension : UnityContainerExtension
    {
        private readonly ReaderWriterLockSlim readerWriterLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        protected override void Initialize()
        {
        }
    }
}
