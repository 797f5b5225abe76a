/*
 * A flags enum with implicit values 0, 1 and 2, so ShowCompanyBrowserOnFail and NewWindow can
 * combine to 3.
 */
using System;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
	[Flags]
	public enum OpenBehavior
	{
		Default,
		ShowCompanyBrowserOnFail,
		NewWindow
	}
}
