using Engine.Utility;

namespace torrezo.Master
{
  public class MotionTypesRow : CSVRow
  {
    public string name { get; set; }

    public string value { get; set; }

    public bool loop { get; set; }
  }

  public class MotionTypes : CSVReadable<MotionTypesRow>
  {
    /// <summary>
    /// Linear scan that returns the first row whose name matches exactly, so with duplicate names
    /// the earliest row wins. Returns null when nothing matches.
    /// </summary>
    public MotionTypesRow GetRowByName(string name)
    {
      for (int index = 0; index < this.rowList.Count; ++index)
      {
        if (this.rowList[index].name == name)
          return this.rowList[index];
      }
      return (MotionTypesRow) null;
    }

    /// <summary>
    /// Same first-match rule as above, keyed on value instead of name.
    /// </summary>
    public MotionTypesRow GetRowByValue(string value)
    {
      for (int index = 0; index < this.rowList.Count; ++index)
      {
        if (this.rowList[index].value == value)
          return this.rowList[index];
      }
      return (MotionTypesRow) null;
    }
  }
}
