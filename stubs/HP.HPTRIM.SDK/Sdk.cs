// Stand-in for the records-management client's SDK, which can't be had here: only the members that
// the add-in, its example and its tests call, keeping a dataset in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace HP.HPTRIM.SDK
{
  public enum BaseObjectTypes { Location, Record }

  public enum UserTypes { Contributor, Administrator }

  public enum RecordLocationType { Contact, Other }

  public class FieldDefinition
  {
  }

  public class Database
  {
    public List<TrimMainObject> Objects { get; } = new List<TrimMainObject>();

    public Location CurrentUser { get; set; }
  }

  public class TrimMainObject
  {
    public TrimMainObject(Database database, BaseObjectTypes trimType, long uri)
    {
      Database = database;
      TrimType = trimType;
      Uri = uri;
      database.Objects.Add(this);
    }

    public Database Database { get; }

    public BaseObjectTypes TrimType { get; }

    public long Uri { get; }
  }

  public class Location : TrimMainObject
  {
    public Location(Database database, long uri) : base(database, BaseObjectTypes.Location, uri)
    {
    }

    public UserTypes UserType { get; set; }
  }

  public class Record : TrimMainObject
  {
    internal readonly List<RecordLocation> Links = new List<RecordLocation>();

    public Record(Database database, long uri, DateTime dateCreated) : base(database, BaseObjectTypes.Record, uri)
    {
      DateCreated = dateCreated;
    }

    public DateTime DateCreated { get; }

    /// <summary>A copy, so links can be deleted and saved while it is enumerated.</summary>
    public List<RecordLocation> ChildLocations => Links.ToList();

    /// <summary>Commits the links marked by Delete as removed.</summary>
    public void Save()
    {
      Links.RemoveAll(x => x.Deleted);
    }
  }

  public class RecordLocation
  {
    public RecordLocation(Record record, RecordLocationType typeOfRecordLocation, Location location)
    {
      TypeOfRecordLocation = typeOfRecordLocation;
      Location = location;
      record.Links.Add(this);
    }

    public RecordLocationType TypeOfRecordLocation { get; }

    public Location Location { get; }

    internal bool Deleted;

    public void Delete()
    {
      Deleted = true;
    }
  }

  /// <summary>
  /// Search strings: "uri:1,2" selects objects by URI, "contact:3" the records that link location 3
  /// in any role. Sort string "createdOn" orders by the records' creation date.
  /// </summary>
  public class TrimMainObjectSearch : IEnumerable
  {
    readonly BaseObjectTypes trimType;
    string searchString = "";
    string sortString = "";

    public TrimMainObjectSearch(Database database, BaseObjectTypes trimType)
    {
      Database = database;
      this.trimType = trimType;
    }

    public Database Database { get; }

    public void SetSearchString(string searchString)
    {
      this.searchString = searchString;
    }

    public void SetSortString(string sortString)
    {
      this.sortString = sortString;
    }

    public long FastCount => Matches().Count();

    public IEnumerator GetEnumerator()
    {
      return Matches().GetEnumerator();
    }

    List<TrimMainObject> Matches()
    {
      // This stub understands only "uri:" and "contact:" clauses with comma-separated numbers and
      // throws on any other clause, while the real SDK's search language has many more.
      string[] clause = searchString.Split(':');
      long[] uris = clause[1].Split(',').Select(long.Parse).ToArray();
      Func<TrimMainObject, bool> matches;
      if (clause[0] == "uri")
        matches = x => uris.Contains(x.Uri);
      else if (clause[0] == "contact")
        matches = x => x is Record record && record.Links.Any(link => uris.Contains(link.Location.Uri));
      else
        throw new ArgumentException("Unknown search clause: " + clause[0]);
      var found = Database.Objects.Where(x => x.TrimType == trimType && matches(x));
      // Only "createdOn" is honoured here; any other sort string leaves the database order
      // unchanged.
      if (sortString == "createdOn")
        found = found.OrderBy(x => ((Record)x).DateCreated);
      return found.ToList();
    }
  }

  public abstract class TrimMenuLink
  {
    public abstract int MenuID { get; }

    public abstract string Name { get; }

    public abstract string Description { get; }

    public abstract bool SupportsTagged { get; }
  }

  /// <summary>What the client calls on an add-in.</summary>
  public abstract class ITrimAddIn
  {
    public abstract string ErrorMessage { get; }

    public abstract void Initialise(Database db);

    public abstract TrimMenuLink[] GetMenuLinks();

    public abstract bool IsMenuItemEnabled(int cmdId, TrimMainObject forObject);

    public abstract void ExecuteLink(int cmdId, TrimMainObject forObject, ref bool itemWasChanged);

    public abstract void ExecuteLink(int cmdId, TrimMainObjectSearch forTaggedObjects);

    public abstract void Setup(TrimMainObject newObject);

    public abstract bool PreSave(TrimMainObject modifiedObject);

    public abstract void PostSave(TrimMainObject savedObject, bool itemWasJustCreated);

    public abstract bool PreDelete(TrimMainObject modifiedObject);

    public abstract void PostDelete(TrimMainObject deletedObject);

    public abstract bool SupportsField(FieldDefinition field);

    public abstract bool VerifyFieldValue(FieldDefinition field, TrimMainObject trimObject, string newValue);

    public abstract bool SelectFieldValue(FieldDefinition field, TrimMainObject trimObject, string previousValue);
  }
}
