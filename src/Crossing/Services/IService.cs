using cydarel.Promises;

namespace Crossing.Services
{
    /// <summary>
    /// An online service that the manager initializes, then logs in.
    /// </summary>
    public interface IService
    {
        string Username { get; }
        string DisplayName { get; }
        bool IsActive();
        Promise Initialize();
        Promise Login();
        Promise ChangeDisplayName(string name);
        Promise RefreshService();
    }
}
