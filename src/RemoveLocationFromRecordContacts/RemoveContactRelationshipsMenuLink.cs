/*
 * Defines the one menu command, which removes Contact links between records and locations. For a
 * single location it finds records listing that location as a contact, asks for confirmation,
 * deletes each matching entry and saves the record. For a tagged set it does the same for every
 * location without asking. Both paths end with a dialog giving the deleted count.
 */
using System;
using HP.HPTRIM.SDK;
using System.Windows.Forms;

namespace RemoveLocationFromRecordContacts
{
  class RemoveContactRelationshipsMenuLink : TrimMenuLink
  {
    public override int MenuID => 301001;

    public override string Name => "Remove Contact Relationships";

    public override string Description => "Manage the removal of record contact relationships";

    public override bool SupportsTagged => true;

    internal bool IsMenuItemEnabled(TrimMainObject forObject)
    {
      if (forObject != null && forObject.TrimType == BaseObjectTypes.Location)
        return true;
      else
        return false;
    }

    internal void Execute(TrimMainObject forObject, ref bool itemWasChanged)
    {
      if(forObject.TrimType == BaseObjectTypes.Location)
      {
        // Find all records that use this location as a contact
        var records = new TrimMainObjectSearch(forObject.Database, BaseObjectTypes.Record);
        // The contact: search narrows the records by the location's Uri. The loop still checks
        // each entry's type and Uri, because only Contact entries for this exact location are
        // removed.
        records.SetSearchString(String.Format("contact:{0}", forObject.Uri));
        records.SetSortString("createdOn");

        // FastCount is a number of records, while actions counts deleted entries, so the prompt
        // and the result dialog report separate figures.
        if (records.FastCount > 0)
        {
          // Verify action
          if(MessageBox.Show(String.Format("Remove all {0} record contact relationships?", records.FastCount), "Confirm Removal", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
          {
            int actions = 0;

            foreach (Record record in records)
            {
              if (record.ChildLocations.Count > 0)
                foreach (RecordLocation childLocation in record.ChildLocations)
                {
                  // Each match is deleted and its record is saved at once, so a record with two
                  // matching entries is saved twice and adds 2 to actions.
                  if ((childLocation.TypeOfRecordLocation == RecordLocationType.Contact) && (childLocation.Location.Uri == forObject.Uri))
                  {
                    //Execute removal
                    childLocation.Delete();
                    //Save record
                    record.Save();
                    // Increment
                    actions++;
                  }
                }
            }
            MessageBox.Show(String.Format("Deleted {0} contact record location relationships", actions), "Removal Results", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          }
        }
        else
          MessageBox.Show("No records contact relationships exist for this location!", "Removal Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }

    }

    internal void Execute(TrimMainObjectSearch forTaggedObjects)
    {
      // One total covers all tagged locations. For example, 3 entries removed for the first
      // location and 2 for the second give a single dialog reading 5.
      int actions = 0;
      Database database = forTaggedObjects.Database;

      // foreach casts each tagged object to Location, so a tagged object of any other type throws
      // InvalidCastException.
      foreach (Location location in forTaggedObjects)
      {
        // Find all records that use this location as a contact
        var records = new TrimMainObjectSearch(database, BaseObjectTypes.Record);
        records.SetSearchString(String.Format("contact:{0}", location.Uri));
        records.SetSortString("createdOn");

        // Unlike the single-object path, this path shows no confirmation prompt and no message
        // when a location has no matching records.
        if (records.FastCount > 0)
        {
          foreach (Record record in records)
          {
            if (record.ChildLocations.Count > 0)
              foreach (RecordLocation childLocation in record.ChildLocations)
              {
                if ((childLocation.TypeOfRecordLocation == RecordLocationType.Contact) && (childLocation.Location.Uri == location.Uri))
                {
                  //Execute removal
                  childLocation.Delete();
                  //Save record
                  record.Save();
                  // Increment
                  actions++;
                }
              }
          }
        }
      }
      MessageBox.Show(String.Format("Deleted {0} contact record location relationships", actions), "Removal Results", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
    }


  }
}
