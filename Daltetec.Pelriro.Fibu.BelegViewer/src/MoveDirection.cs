namespace Daltetec.Pelriro.Fibu.BelegViewer
{
  internal enum MoveDirection
  {
    /// <summary>
    /// First
    /// </summary>
    First = 0,
    /// <summary>
    /// Previous
    /// </summary>
    Previous = 1,
    /// <summary>
    /// Next
    /// </summary>
    Next = 2,
    /// <summary>
    /// Last
    /// </summary>
    Last = 3,
    /// <summary>
    /// TextBox
    /// </summary>
    TextBoxInput = 4,
  }
}
