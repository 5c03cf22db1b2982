using cydarel.Promises;

namespace Crossing.Services
{
    /// <summary>
    /// A service that serves the title's data; picked up as the data role by the manager.
    /// </summary>
    public interface IDataService : IService
    {
        string MessageOfTheDay { get; }
        string LinkButtonTitle { get; }
        string LinkButtonUrl { get; }
        Promise RefreshData();
    }
}
