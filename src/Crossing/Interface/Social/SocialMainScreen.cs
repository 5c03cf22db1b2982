/*
 * Social panel that copies the player name, message of the day and currency from ServiceManager's
 * services into its texts every frame. Each text is written only when it is assigned and its
 * service exists. The name and the message keep their previous text when the service returns an
 * empty string.
 */
using FullInspector;

using cydarel.Interface;

using UnityEngine;
using UnityEngine.UI;

namespace Crossing.Interface.Social
{
    using Crossing.Services;

    public class SocialMainScreen : MenuScreen
    {
        [InspectorCategory("Hierarchy")]
        public Text Username;

        [InspectorCategory("Hierarchy")]
        public Text MessageOfTheDay;

        [InspectorCategory("Hierarchy")]
        public Text Currency;

        [InspectorCategory("Setup")]
        public string DefaultCurrencyText;

        /// <summary>
        /// This override only calls the base implementation.
        /// </summary>
        public override void StateReady()
        {
            base.StateReady();
        }

        public override void StateUpdate()
        {
            base.StateUpdate();

            if (Username && ServiceManager.Instance.MainService != null &&
                !string.IsNullOrEmpty(ServiceManager.Instance.MainService.DisplayName))
            {
                Username.text = ServiceManager.Instance.MainService.DisplayName;
            }
            
            if (MessageOfTheDay && ServiceManager.Instance.DataService != null &&
                !string.IsNullOrEmpty(ServiceManager.Instance.DataService.MessageOfTheDay))
            {
                MessageOfTheDay.text = ServiceManager.Instance.DataService.MessageOfTheDay;
            }

            // The store service is read once into a local so the null check and the GetCurrency
            // call use the same instance.
            IStoreService storeService = ServiceManager.Instance.StoreService;

            if (Currency && storeService != null)
            {
                int currency = storeService.GetCurrency();

                // A balance of zero or less shows DefaultCurrencyText, while 25 shows "25".
                if (currency <= 0)
                {
                    this.Currency.text = DefaultCurrencyText;
                }
                else
                {
                    this.Currency.text = currency.ToString();
                }
            }
        }
    }
}
