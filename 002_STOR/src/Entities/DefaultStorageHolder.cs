using System.Linq;

namespace STOR.Entities
{
  /// <summary>
  /// The storage holder the schema starters register under <see cref="StorageHolder.Key"/>: it holds the storages
  /// the user works with and gives the responsible person of the current one.
  /// </summary>
  public class DefaultStorageHolder : StorageHolder
  {
    /// <summary>
    /// The responsible person of the current storage; without a current storage, of the first held storage that has
    /// one. Null when no held storage has a responsible person.
    /// </summary>
    public override POST CurrentPost
    {
      get
      {
        STORAGE current = LocalConfiguration.Storage;
        STORAGE held = current == null ? null : GetValue(current.StorageID.Value, false);
        if (held != null && held.ResponsiblePerson != null)
          return held.ResponsiblePerson;
        return Values.Select(s => s.ResponsiblePerson).FirstOrDefault(p => p != null);
      }
    }
  }
}
