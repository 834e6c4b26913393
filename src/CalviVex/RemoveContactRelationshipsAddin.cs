/*
 * Connects the contact-relationship removal command to the host's add-in interface. Initialise
 * builds a RemoveContactRelationshipsConfig from the database, and menu enabling, error text and
 * command execution all go through that config. ExecuteLink runs every configured link whose
 * MenuID equals the command id, for either one object or a tagged set. The save, delete, setup and
 * field hooks are pass-throughs that accept every operation.
 */
using RemoveLocationFromRecordContacts;
using HP.HPTRIM.SDK;

namespace CalviVex
{
  public class RemoveContactRelationshipsAddin : ITrimAddIn
  {
    /// <summary>
    /// Null until Initialise runs. ExecuteLink and IsMenuItemEnabled use it directly, so the host
    /// must call Initialise first.
    /// </summary>
    RemoveContactRelationshipsConfig Config;

    public override string ErrorMessage
    {
      get
      {
        if (Config == null)
          return string.Empty;
        return Config.ErrorMessage;
      }
    }

    public override void ExecuteLink(int cmdId, TrimMainObject forObject, ref bool itemWasChanged)
    {
      foreach (RemoveContactRelationshipsMenuLink link in Config.MenuLinks)
      {
        if (link.MenuID == cmdId)
          link.Execute(forObject, ref itemWasChanged);
      }
    }

    public override void ExecuteLink(int cmdId, TrimMainObjectSearch forTaggedObjects)
    {
      foreach (RemoveContactRelationshipsMenuLink link in Config.MenuLinks)
      {
        if (link.MenuID == cmdId)
          link.Execute(forTaggedObjects);
      }
    }

    /// <summary>
    /// Returns a new link instance rather than the one held in Config. Matching still works because
    /// ExecuteLink compares links by MenuID.
    /// </summary>
    public override TrimMenuLink[] GetMenuLinks()
    {
      return new RemoveContactRelationshipsMenuLink[]
      {
        new RemoveContactRelationshipsMenuLink()
      };
    }

    public override void Initialise(Database db)
    {
      Config = new RemoveContactRelationshipsConfig(db);
    }

    public override bool IsMenuItemEnabled(int cmdId, TrimMainObject forObject)
    {
      return Config.IsMenuItemEnabled(cmdId, forObject);
    }

    public override void PostDelete(TrimMainObject deletedObject)
    {
    }

    public override void PostSave(TrimMainObject savedObject, bool itemWasJustCreated)
    {
    }

    public override bool PreDelete(TrimMainObject modifiedObject)
    {
      return true;
    }

    public override bool PreSave(TrimMainObject modifiedObject)
    {
      return true;
    }

    public override bool SelectFieldValue(FieldDefinition field, TrimMainObject trimObject, string previousValue)
    {
      return true;
    }

    public override void Setup(TrimMainObject newObject)
    {
    }

    public override bool SupportsField(FieldDefinition field)
    {
      return false;
    }

    public override bool VerifyFieldValue(FieldDefinition field, TrimMainObject trimObject, string newValue)
    {
      return true;
    }
  }
}
