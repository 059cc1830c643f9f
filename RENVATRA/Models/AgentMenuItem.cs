/*
 * Defines the kinds of menu entry, and a menu entry that pairs one kind with its icon and title
 * text.
 */
namespace RENVATRA.Models
{
    public enum MenuItemType
    {
        ViewProfile,
        Dashboard,
        NewCollection,
        CollectionHistory,
        Branches,
        Schemes,
        Customers,
        Settings,
        Logout
    }

    public class AgentMenuItem
    {
        public MenuItemType Id { get; set; }
        public string Icon { get; set; }
        public string Title { get; set; }
    }
}
