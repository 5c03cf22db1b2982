using System;
using cydarel.Promises;
using UnityEngine;

namespace Crossing.Services
{
    /// <summary>
    /// A service that can also refresh store contents; it is picked up as the store role by the
    /// manager.
    /// </summary>
    public interface IStoreService : IService
    {
        Promise RefreshStores();
    }

    [Serializable]
    public class StoreItem
    {
        public string ID;
        public StoreItemClass Class;
        public string Name;
        public string Description;
        public int VirtualCurrencyPrice;
        public int RealCurrencyPrice;
    }
}
