/*
 * Records once, at construction, whether the database's current user is an administrator, and
 * holds the single menu link. A menu item is enabled only for administrators, and only when some
 * link accepts the object.
 */
using System.Collections.Generic;
using System.Linq;
using HP.HPTRIM.SDK;

namespace RemoveLocationFromRecordContacts
{
  class RemoveContactRelationshipsConfig
  { 
    public bool IsAdministrator { get; set; }

    public List<RemoveContactRelationshipsMenuLink> MenuLinks { get; set; } = new List<RemoveContactRelationshipsMenuLink>();

    public RemoveContactRelationshipsConfig(Database database)
    {
      if (database.CurrentUser.UserType == UserTypes.Administrator)
        IsAdministrator = true;

      MenuLinks.Add(new RemoveContactRelationshipsMenuLink());
    }

    public string ErrorMessage { get; internal set; }

    /// <summary>
    /// cmdId is not used, so the answer does not depend on which command is asked about.
    /// </summary>
    internal bool IsMenuItemEnabled(int cmdId, TrimMainObject forObject)
    {
      return IsAdministrator && MenuLinks.Any(x=>x.IsMenuItemEnabled(forObject));
    }
  }
}
