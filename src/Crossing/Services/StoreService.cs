/*
 * Declares the store service contract: refreshing stores, reading the item list and currency
 * balance, adding coins and buying an item, with the asynchronous calls returning promises.
 * StoreItem is the serializable item record.
 */
using System;
using System.Collections.Generic;
using cydarel.Promises;
using UnityEngine;

namespace Crossing.Services
{
    public interface IStoreService : IService
    {
        Promise RefreshStores();
        List<StoreItem> GetStoreItems();
        int GetCurrency();
        Promise AddCoins(int amount);
        Promise PurchaseItem(StoreItem item);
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
