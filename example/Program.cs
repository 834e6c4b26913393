// Does the client's part: loads a dataset file into the stand-in SDK's Database, runs the add-in's
// menu command on the objects of the given URIs and prints the records' remaining child locations.
// Usage: ClientExample.exe DATAFILE [--tagged] URI...
using System;
using System.IO;
using System.Linq;
using CalviVex;
using HP.HPTRIM.SDK;

static class Program
{
  static void Main(string[] args)
  {
    var database = new Database();
    // Each line is split on single spaces and its first word picks what it creates; every SDK
    // constructor adds itself to database.Objects. For example, "record 10 2024-03-01 Contact:1
    // Other:2" makes record 10 with two links.
    foreach (string[] words in File.ReadLines(args[0]).Select(x => x.Split(' ')))
    {
      // The user is also a Location with URI 0 and lands in Objects, so a dataset should not reuse
      // URI 0.
      if (words[0] == "user")
        database.CurrentUser = new Location(database, 0) { UserType = (UserTypes)Enum.Parse(typeof(UserTypes), words[1]) };
      else if (words[0] == "location")
        new Location(database, long.Parse(words[1]));
      else if (words[0] == "record")
      {
        var record = new Record(database, long.Parse(words[1]), DateTime.Parse(words[2]));
        // The words after the date are TYPE:URI pairs. The location must be declared on an earlier
        // line, or First throws.
        foreach (string[] link in words.Skip(3).Select(x => x.Split(':')))
          new RecordLocation(record, (RecordLocationType)Enum.Parse(typeof(RecordLocationType), link[0]),
            database.Objects.OfType<Location>().First(x => x.Uri == long.Parse(link[1])));
      }
    }

    // Every argument after the data file except --tagged is a URI. The first one picks the object
    // for the single-object command and for the enabled check.
    long[] uris = args.Skip(1).Where(x => x != "--tagged").Select(long.Parse).ToArray();
    TrimMainObject forObject = database.Objects.First(x => x.Uri == uris[0]);
    var addin = new RemoveContactRelationshipsAddin();
    addin.Initialise(database);
    foreach (TrimMenuLink link in addin.GetMenuLinks())
    {
      bool enabled = addin.IsMenuItemEnabled(link.MenuID, forObject);
      Console.WriteLine("{0} {1}: {2} ({3})", link.MenuID, link.Name, link.Description, enabled ? "enabled" : "not enabled");
      if (!enabled)
        continue;
      // The tagged path passes every given URI as a location search. Without --tagged, or when the
      // link does not support it, only the first object is used.
      if (args.Contains("--tagged") && link.SupportsTagged)
      {
        var tagged = new TrimMainObjectSearch(database, BaseObjectTypes.Location);
        tagged.SetSearchString("uri:" + string.Join(",", uris));
        addin.ExecuteLink(link.MenuID, tagged);
      }
      else
      {
        // The ref flag is needed only by the signature; its value is not read afterwards.
        bool itemWasChanged = false;
        addin.ExecuteLink(link.MenuID, forObject, ref itemWasChanged);
      }
    }

    // Records print in the order they were loaded, each followed by the links left after the
    // command.
    foreach (Record record in database.Objects.OfType<Record>())
      Console.WriteLine("record {0}: {1}", record.Uri, string.Join(" ", record.ChildLocations.Select(x => x.TypeOfRecordLocation + ":" + x.Location.Uri)));
  }
}
