using System;
using System.Linq;
using GEst.Common.Holders;
using GEst.Expression;

namespace STOR.Entities
{
  /// <summary>
  /// The storage holder the schema starters register under <see cref="StorageHolder.Key"/>: it holds the storages
  /// the user works with and gives the responsible person of the current one.
  /// </summary>
  public class DefaultStorageHolder : StorageHolder
  {
    /// <summary>
    /// The responsible person of the current storage (the session's CURRENT_STORAGE); without a current storage, of
    /// the first held storage that has one. Null when no held storage has a responsible person.
    /// </summary>
    public override POST CurrentPost
    {
      get
      {
        var current = ParametersHolder.CurrentHolder?.GetLocalParameter("CURRENT_STORAGE") as ConstOperand;
        STORAGE held = current?.Value is Guid id ? GetValue(id, false) : null;
        if (held != null && held.ResponsiblePerson != null)
          return held.ResponsiblePerson;
        return Values.Select(s => s.ResponsiblePerson).FirstOrDefault(p => p != null);
      }
    }
  }
}
