/// <summary>
/// The canvases the CanvasManager switches on and off
/// </summary>
public enum Canvases
{
    Main,
    Map,
    PlayerHealth,
    NotificationsButton,
    Notification,
    Settings,
    ProfileIconSelect,
    Boosting,
    Building,
    BuildMenu,
    InspectMenu,
    Troop,
    Remove
}
