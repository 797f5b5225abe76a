/*
 * Event data carrying a single year, fixed when the arguments are created.
 */
using System;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
  public class YearAddedEventArgs : EventArgs
  {
    public int Year { get; private set; }
    public YearAddedEventArgs( int year )
    {
      Year = year;
    }
  }
}
