/*
 * Checks the add-in's one menu command against an in-memory dataset of five locations and three
 * records. A WinForms timer answers each dialog the add-in opens, so the list of captions shows
 * which dialogs appeared and in what order. xUnit builds a new instance for every test, so each
 * test starts from the same unchanged dataset and no answered dialogs. Initialise is called before
 * enabling checks or execution, and Links() renders the remaining links as a string to compare
 * with expected results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CalviVex;
using HP.HPTRIM.SDK;
using Xunit;
using Record = HP.HPTRIM.SDK.Record;

public class RemoveContactRelationshipsAddinTests : IDisposable
{
  // Answers each MessageBox the add-in opens with Answer, noting its caption in Dialogs.
  readonly Timer timer = new Timer { Interval = 50 };
  readonly List<Form> answered = new List<Form>();
  /// <summary>
  /// The timer reads Answer at each tick, so a test sets it before the call that opens a dialog.
  /// </summary>
  DialogResult Answer = DialogResult.Yes;
  List<string> Dialogs => answered.Select(x => x.Text).ToList();

  readonly RemoveContactRelationshipsAddin addin = new RemoveContactRelationshipsAddin();
  readonly Database database = new Database();

  public RemoveContactRelationshipsAddinTests()
  {
    timer.Tick += (sender, e) =>
    {
      // Except(answered) makes sure each form is answered only once. ToList takes a copy first,
      // because setting DialogResult closes a modal form and changes OpenForms during the loop.
      foreach (Form form in Application.OpenForms.Cast<Form>().Except(answered).ToList())
      {
        answered.Add(form);
        form.DialogResult = Answer;
      }
    };
    timer.Start();

    // Record 10 links Contact 1, Other 2 and Contact 3. Record 11 links Contact 1 and Contact 2.
    // Record 12 has only an Other link to 1. Location 4 has no links and serves the error path.
    database.CurrentUser = new Location(database, 0) { UserType = UserTypes.Administrator };
    Location one = new Location(database, 1), two = new Location(database, 2), three = new Location(database, 3);
    new Location(database, 4);
    var ten = new Record(database, 10, new DateTime(2024, 3, 1));
    new RecordLocation(ten, RecordLocationType.Contact, one);
    new RecordLocation(ten, RecordLocationType.Other, two);
    new RecordLocation(ten, RecordLocationType.Contact, three);
    var eleven = new Record(database, 11, new DateTime(2024, 1, 15));
    new RecordLocation(eleven, RecordLocationType.Contact, one);
    new RecordLocation(eleven, RecordLocationType.Contact, two);
    new RecordLocation(new Record(database, 12, new DateTime(2024, 2, 10)), RecordLocationType.Other, one);
  }

  public void Dispose()
  {
    timer.Dispose();
  }

  /// <summary>
  /// This is the text Links() gives for the untouched dataset, with records and links in creation
  /// order.
  /// </summary>
  const string Unchanged = "10: Contact:1 Other:2 Contact:3; 11: Contact:1 Contact:2; 12: Other:1";

  string Links()
  {
    return string.Join("; ", database.Objects.OfType<Record>().Select(record => record.Uri + ": "
      + string.Join(" ", record.ChildLocations.Select(x => x.TypeOfRecordLocation + ":" + x.Location.Uri))));
  }

  void RemoveFor(long uri)
  {
    addin.Initialise(database);
    bool itemWasChanged = false;
    // The ID 301001 is the menu ID that the first test asserts for the single link.
    addin.ExecuteLink(301001, database.Objects.First(x => x.Uri == uri), ref itemWasChanged);
  }

  [Fact]
  public void OffersOneTaggedLinkEnabledForAdministratorsOnLocations()
  {
    TrimMenuLink link = Assert.Single(addin.GetMenuLinks());
    Assert.Equal(301001, link.MenuID);
    Assert.Equal("Remove Contact Relationships", link.Name);
    Assert.True(link.SupportsTagged);

    addin.Initialise(database);
    Assert.True(addin.IsMenuItemEnabled(301001, database.Objects.First(x => x.Uri == 1)));
    // The command is disabled for a record (URI 10) and for null. It is enabled only for a
    // location while the current user is an administrator.
    Assert.False(addin.IsMenuItemEnabled(301001, database.Objects.First(x => x.Uri == 10)));
    Assert.False(addin.IsMenuItemEnabled(301001, null));

    database.CurrentUser.UserType = UserTypes.Contributor;
    addin.Initialise(database);
    Assert.False(addin.IsMenuItemEnabled(301001, database.Objects.First(x => x.Uri == 1)));
  }

  [Fact]
  public void ConfirmedRemovalDeletesOnlyThatLocationsContactLinks()
  {
    RemoveFor(1);
    Assert.Equal(new[] { "Confirm Removal", "Removal Results" }, Dialogs);
    // Only location 1's Contact links go. Record 12's Other:1 stays, and so do record 10's
    // Contact:3 and record 11's Contact:2.
    Assert.Equal("10: Other:2 Contact:3; 11: Contact:2; 12: Other:1", Links());
  }

  [Fact]
  public void DeclinedOrUnlinkedLocationChangesNothing()
  {
    Answer = DialogResult.No;
    RemoveFor(1);
    Assert.Equal(new[] { "Confirm Removal" }, Dialogs);
    Assert.Equal(Unchanged, Links());

    // Dialogs builds up over the test, so the first caption comes from the declined call. Location
    // 4 has no contact links, so it gets only an error dialog, without being asked to confirm.
    RemoveFor(4);
    Assert.Equal(new[] { "Confirm Removal", "Removal Error" }, Dialogs);
    Assert.Equal(Unchanged, Links());
  }

  [Fact]
  public void TaggedRemovalDeletesEveryTaggedLocationsContactLinksWithoutConfirmation()
  {
    var tagged = new TrimMainObjectSearch(database, BaseObjectTypes.Location);
    tagged.SetSearchString("uri:1,3");
    addin.Initialise(database);
    addin.ExecuteLink(301001, tagged);
    // Tagged execution asks no confirmation and shows one results dialog for locations 1 and 3
    // together.
    Assert.Equal(new[] { "Removal Results" }, Dialogs);
    Assert.Equal("10: Other:2; 11: Contact:2; 12: Other:1", Links());
  }

  [Fact]
  public void OtherHooksAllowEverything()
  {
    // ErrorMessage is empty and the save, delete and field hooks return true, while SupportsField
    // returns false.
    Assert.Equal(string.Empty, addin.ErrorMessage);
    TrimMainObject location = database.Objects.First(x => x.Uri == 1);
    var field = new FieldDefinition();
    Assert.True(addin.PreSave(location));
    Assert.True(addin.PreDelete(location));
    Assert.True(addin.VerifyFieldValue(field, location, "new"));
    Assert.True(addin.SelectFieldValue(field, location, "old"));
    Assert.False(addin.SupportsField(field));
  }
}
