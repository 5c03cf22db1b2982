/*
 * Menu screen for picking a hat for the player's menu car, buying it through the store service and
 * starting the level. StateEnter builds a cycle of hat choices whose first entry is null, meaning
 * no hat. The initial selection, Left and Right all go through the ChangeAttachment coroutine,
 * which swaps the hat on the car, records the choice in LevelConfigurator and calls
 * SetScreenState. SetScreenState derives the buy button's look and every button's interactable
 * flag. The buy handler locks the buttons until a purchase and data refresh finish, then runs
 * SetScreenState again.
 */
namespace Crossing.Interface
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    using Crossing.Levels.Traffic;
    using Crossing.Levels.Traffic.Attachments;
    using Crossing.Levels.Setup;
    using Crossing.Cameras;
    using System;

    public class ChooseAttachmentScreen : BaseMenuScreen
    {
        [FullInspector.InspectorCategory("Hierarchy")]
        public Button BackButton;

        [FullInspector.InspectorCategory("Hierarchy")]
        public Button NextButton;

        [FullInspector.InspectorCategory("Hierarchy")]
        public Button PreviousButton;

        [FullInspector.InspectorCategory("Hierarchy")]
        public Button PlayButton;

        [FullInspector.InspectorCategory("Hierarchy")]
        public Text AttachmentNameText;

        [FullInspector.InspectorCategory("Hierarchy")]
        public Text AttachmentDescriptionText;

        [FullInspector.InspectorCategory("Hierarchy")]
        public Button BuyButton;
        /// <summary>
        /// Both are found once in Initialize, and every use is null-checked. GetComponentInChildren
        /// also searches the button itself, so the Image may be the button's own.
        /// </summary>
        private Text buyButtonText;
        private Image buyButtonImage;

        [FullInspector.InspectorCategory("Hierarchy")]
        public Text PriceText;

        /// <summary>
        /// Each ButtonSetup holds the text and color the buy button shows in one purchase state.
        /// SetScreenState decides which one applies.
        /// </summary>
        [FullInspector.InspectorCategory("Setup")]
        public ButtonSetup UnavailableButtonSetup;

        [FullInspector.InspectorCategory("Setup")]
        public ButtonSetup OwnedButtonSetup;

        [FullInspector.InspectorCategory("Setup")]
        public ButtonSetup AvailableButtonSetup;

        [FullInspector.InspectorCategory("Setup")]
        public ButtonSetup BuyingButtonSetup;

        [FullInspector.InspectorCategory("Setup")]
        public ButtonSetup NotEnoughCoinsButtonSetup;

        /// <summary>
        /// Shown for the null no-hat entry in place of an attachment's name and description.
        /// </summary>
        [FullInspector.InspectorCategory("Setup")]
        public string EmptyAttachmentName;

        [FullInspector.InspectorCategory("Setup")]
        public string EmptyAttachmentDescription;

        /// <summary>
        /// True while ChangeAttachment runs. Left and Right refuse to start another swap until it
        /// clears.
        /// </summary>
        private bool changingAttachments = false;
        private PlayerMenuCar menuCar;
        /// <summary>
        /// Time.time of the last accepted Left or Right, used for the 0.2 second debounce.
        /// </summary>
        private float lastChange;

        /// <summary>
        /// The choices that Left and Right cycle through. Index 0 is always null, meaning no hat.
        /// </summary>
        private List<Attachment> hatAttachments = new List<Attachment>();
        /// <summary>
        /// Hats already knocked off the car, oldest first. They stay in the scene so later swaps
        /// can push them again, and ChangeAttachment trims the list to 15.
        /// </summary>
        private List<Attachment> attachmentHistory = new List<Attachment>();

        public override void Initialize(cydarel.Interface.Menu menu)
        {
            base.Initialize(menu);

            if (BackButton)
            {
                this.BackButton.onClick.AddListener(() => this.Back());
            }

            if (NextButton)
            {
                this.NextButton.onClick.AddListener(() => this.Right());
            }

            if (PreviousButton)
            {
                this.PreviousButton.onClick.AddListener(() => this.Left());
            }
            
            if (PlayButton)
            {
                this.PlayButton.onClick.AddListener(() => this.Play());
            }

            if (BuyButton)
            {
                buyButtonText = BuyButton.GetComponentInChildren<Text>();
                buyButtonImage = BuyButton.GetComponentInChildren<Image>();

                // Reads the hat currently on the car, which carries the StoreItem. Nothing happens
                // without a hat or without an active store.
                this.BuyButton.onClick.AddListener(() =>
                {
                    Attachment currentAttachment = this.menuCar.Attachments[AttachmentSlot.Hat];
                    if (!currentAttachment)
                    {
                        return;
                    }

                    if (Services.ServiceManager.Instance.StoreService != null && Services.ServiceManager.Instance.StoreService.IsActive())
                    {
                        // Shows the buying state and locks buy, play and back so nothing else
                        // starts during the purchase.
                        if(buyButtonText)
                        {
                            buyButtonText.text = BuyingButtonSetup.Text;
                        }
                        if(buyButtonImage)
                        {
                            buyButtonImage.color = BuyingButtonSetup.Color;
                        }
                        if(BuyButton)
                        {
                            BuyButton.interactable = false;
                        }
                        if(PlayButton)
                        {
                            PlayButton.interactable = false;
                        }
                        if(BackButton)
                        {
                            BackButton.interactable = false;
                        }

                        // Finally runs whether the purchase succeeds or fails. The data refresh
                        // then lets SetScreenState re-read ownership and coins for the same hat
                        // and reset all three buttons.
                        Services.ServiceManager.Instance.StoreService.PurchaseItem(currentAttachment.StoreItem).Finally(() => 
                        {
                            if (Services.ServiceManager.Instance.DataService != null)
                            {
                                Services.ServiceManager.Instance.DataService.RefreshData().Then(() => 
                                {
                                    this.SetScreenState(currentAttachment);
                                });
                            }
                        });
                    }
                });
            }
        }

        public override void StateEnter()
        {
            base.StateEnter();

            SA.Analytics.Google.Manager.Client.SendScreenHit("choose attachment");

            this.menuCar = PlayerMenuSpawn.Instance.Car;

            this.hatAttachments.Clear();
            // The null no-hat entry is what every entry into the screen starts with, so the car
            // begins bare and Play is enabled.
            this.hatAttachments.Add(null);
            this.hatAttachments.AddRange(PartRepository.Instance.CarAttachments.FindAll(a => a.Slot == AttachmentSlot.Hat));

            this.attachmentHistory.Clear();

            StartCoroutine(this.ChangeAttachment(AttachmentSlot.Hat, this.hatAttachments[0]));
        }

        public override void StateUpdate()
        {
            base.StateUpdate();

            if (!InTransition)
            {
                // Keyboard or controller input respects the same locks as the buttons, so Forward
                // cannot start a level while Play is disabled.
                if (InputWrapper.Instance.Forward && this.PlayButton.interactable)
                {
                    this.Play();
                }
                else if (InputWrapper.Instance.Back && this.BackButton.interactable)
                {
                    this.Back();
                }
                else if (InputWrapper.Instance.Left)
                {
                    this.Left();
                }
                else if (InputWrapper.Instance.Right)
                {
                    this.Right();
                }
            }
        }

        /// <summary>
        /// Swaps the hat in the slot over several frames. It knocks off the old hat, waits 0.2
        /// seconds, creates the new one and waits for the end of the frame. It then records the
        /// choice and refreshes the UI.
        /// </summary>
        private IEnumerator ChangeAttachment(AttachmentSlot slot, Attachment attachment)
        {
            this.changingAttachments = true;

            // The detached hat is kept in the history rather than destroyed, so it stays in the
            // scene until trimmed.
            Attachment previousAttachment = this.menuCar.DetachAttachment(slot);
            if (previousAttachment)
            {
                this.attachmentHistory.Add(previousAttachment);
            }

            if (previousAttachment && previousAttachment.Rigidbody)
            {
                // Throws the hat in a random mix of forward and up at a speed of 12, with a random
                // spin.
                previousAttachment.Rigidbody.AddForce((this.menuCar.transform.forward * UnityEngine.Random.value + this.menuCar.transform.up * UnityEngine.Random.value).normalized * 12, ForceMode.VelocityChange);
                previousAttachment.Rigidbody.AddRelativeTorque(UnityEngine.Random.insideUnitSphere * 5000f);
            }

            // do a throw
            foreach (Attachment a in this.attachmentHistory)
            {
                // Every earlier hat gets a small explosion push from the car's position, with
                // radius 5 and upward modifier 1. The hat just thrown is skipped so its throw is
                // not disturbed.
                if (a != previousAttachment)
                {
                    a.Rigidbody.AddExplosionForce(10, this.menuCar.transform.position, 5f, 1f, ForceMode.VelocityChange);
                }
            }

            yield return new WaitForSeconds(0.2f);

            // What the car holds afterwards is read back from its Attachments below. With a null
            // choice there may be no entry, which leaves instance null.
            this.menuCar.CreateAttachment(slot, attachment);

            // wait for it to be created
            yield return new WaitForEndOfFrame();
            Attachment instance = null;
            if (this.menuCar.Attachments.ContainsKey(slot))
            {
                instance = this.menuCar.Attachments[slot];
            }

            // The level setup stores the list entry, not the car's instance. The slot is added on
            // first use and overwritten after that.
            if (!LevelConfigurator.Instance.Attachments.ContainsKey(slot))
            {
                LevelConfigurator.Instance.Attachments.Add(slot, attachment);
            }
            else
            {
                LevelConfigurator.Instance.Attachments[slot] = attachment;
            }

            this.SetScreenState(instance);

            // Each call adds at most one hat, so removing the oldest keeps the history at 15 or
            // fewer. The removed hat is destroyed only if it still exists.
            if (this.attachmentHistory.Count > 15)
            {
                Attachment a = this.attachmentHistory[0];
                this.attachmentHistory.RemoveAt(0);
                if (a)
                {
                    Destroy(a.gameObject);
                }
            }

            // Cleared only at the end, so Left and Right stay locked for the whole 0.2 second wait
            // plus a frame.
            this.changingAttachments = false;
        }

        /// <summary>
        /// Chooses one of five button states: no hat, unavailable, owned, not enough coins, or
        /// available to buy. Play is enabled only for no hat or an owned hat. Buy is enabled only
        /// for an affordable unowned hat. Back is enabled in all five states.
        /// </summary>
        private void SetScreenState(Attachment instance)
        {
            Services.IStoreService storeService = Services.ServiceManager.Instance.StoreService;

            // No hat needs no purchase, so this state uses the owned look and allows Play.
            if (!instance)
            {
                if (AttachmentNameText)
                {
                    AttachmentNameText.text = this.EmptyAttachmentName;
                }
                if(AttachmentDescriptionText)
                {
                    AttachmentDescriptionText.text = this.EmptyAttachmentDescription;
                }
                if (buyButtonText)
                {
                    buyButtonText.text = this.OwnedButtonSetup.Text;
                }
                if (buyButtonImage)
                {
                    buyButtonImage.color = this.OwnedButtonSetup.Color;
                }
                if (BuyButton)
                {
                    BuyButton.interactable = false;
                }
                if (PriceText)
                {
                    PriceText.text = "-";
                }
                if (PlayButton)
                {
                    PlayButton.interactable = true;
                }
                if (BackButton)
                {
                    BackButton.interactable = true;
                }

            }
            else if (instance)
            {
                if(AttachmentNameText)
                {
                    this.AttachmentNameText.text = instance.Name;
                }
                if(AttachmentDescriptionText)
                {
                    this.AttachmentDescriptionText.text = instance.Description;
                }

                // A hat is unavailable when it has no store item or the store is missing or
                // inactive. Play then stays disabled for that hat.
                bool isActive = instance.StoreItem != null && storeService != null && storeService.IsActive();

                // Unavailable
                if (!isActive)
                {
                    if (buyButtonText)
                    {
                        buyButtonText.text = this.UnavailableButtonSetup.Text;
                    }
                    if (buyButtonImage)
                    {
                        buyButtonImage.color = UnavailableButtonSetup.Color;
                    }
                    if (BuyButton)
                    {
                        BuyButton.interactable = false;
                    }
                    if (PriceText)
                    {
                        PriceText.text = "-";
                    }
                    if (PlayButton)
                    {
                        PlayButton.interactable = false;
                    }
                    if (BackButton)
                    {
                        BackButton.interactable = true;
                    }

                }
                else if (isActive)
                {
                    // Check owned
                    bool owned = Services.LocalStore.Inventory.Contains(instance.StoreItemId);
                    // Ownership is looked up in the local inventory by the hat's store item id.
                    if (owned)
                    {
                        // Owned
                        if (buyButtonText)
                        {
                            buyButtonText.text = this.OwnedButtonSetup.Text;
                        }
                        if (buyButtonImage)
                        {
                            buyButtonImage.color = OwnedButtonSetup.Color;
                        }
                        if(BuyButton)
                        {
                            BuyButton.interactable = false;
                        }
                        if (PriceText)
                        {
                            PriceText.text = "-";
                        }
                        if (PlayButton)
                        {
                            PlayButton.interactable = true;
                        }
                        if (BackButton)
                        {
                            BackButton.interactable = true;
                        }

                    }
                    else if (!owned)
                    {
                        // CHeck coins
                        int currency = storeService.GetCurrency();
                        // Buying needs currency of at least the price. With a price of 100, 80
                        // coins gives the not-enough state and 100 coins gives the available
                        // state.
                        if (currency < instance.StoreItem.VirtualCurrencyPrice)
                        {
                            if (buyButtonText)
                            {
                                buyButtonText.text = this.NotEnoughCoinsButtonSetup.Text;
                            }
                            if (buyButtonImage)
                            {
                                buyButtonImage.color = NotEnoughCoinsButtonSetup.Color;
                            }
                            if (BuyButton)
                            {
                                BuyButton.interactable = false;
                            }
                            if (PriceText)
                            {
                                PriceText.text = instance.StoreItem.VirtualCurrencyPrice.ToString();
                            }
                            if (PlayButton)
                            {
                                PlayButton.interactable = false;
                            }
                            if (BackButton)
                            {
                                BackButton.interactable = true;
                            }
                        }
                        else if (currency >= instance.StoreItem.VirtualCurrencyPrice)
                        {
                            // Available
                            if (buyButtonText)
                            {
                                buyButtonText.text = this.AvailableButtonSetup.Text;
                            }
                            if (buyButtonImage)
                            {
                                buyButtonImage.color = AvailableButtonSetup.Color;
                            }
                            if (BuyButton)
                            {
                                BuyButton.interactable = true;
                            }
                            if (PriceText)
                            {
                                PriceText.text = instance.StoreItem.VirtualCurrencyPrice.ToString();
                            }
                            if (PlayButton)
                            {
                                PlayButton.interactable = false;
                            }
                            if (BackButton)
                            {
                                BackButton.interactable = true;
                            }
                        }
                    }
                }
            }
        }

        private void Play()
        {
            // Starts loading the scene of the level chosen in LevelConfigurator through
            // GameMenu.Loading, typed with IntroScreen.
            GameMenu.Instance.Loading<IntroScreen>(LevelConfigurator.Instance.Level.SceneName);
        }

        private void Back()
        {
            GameMenu.Instance.ChangeScreen<ChooseCarScreen>(true);
        }

        private void Right()
        {
            // Ignores presses within 0.2 seconds of the last change, and while a swap is still
            // running.
            if (Time.time - this.lastChange < 0.2f)
            {
                return;
            }

            if (this.changingAttachments)
            {
                return;
            }
            this.lastChange = Time.time;

            // Get index
            Attachment currentAttachment = null;
            if (this.menuCar.Attachments.ContainsKey(AttachmentSlot.Hat))
            {
                currentAttachment = this.menuCar.Attachments[AttachmentSlot.Hat];
            }

            // Find index
            int index = this.hatAttachments.FindIndex(a => a == currentAttachment || (currentAttachment && a && a.Name == currentAttachment.Name));
            // FindIndex matches by reference, which finds the null no-hat entry at 0, or by Name,
            // which matches the car's instance to its list entry. With four entries, index 3 wraps
            // to 0, and a not-found -1 also becomes 0.
            index = (index + 1) % this.hatAttachments.Count;

            StartCoroutine(this.ChangeAttachment(AttachmentSlot.Hat, this.hatAttachments[index]));
        }

        private void Left()
        {
            if (Time.time - this.lastChange < 0.2f)
            {
                return;
            }

            if (this.changingAttachments)
            {
                return;
            }
            this.lastChange = Time.time;

            // Get index
            Attachment currentAttachment = null;
            if (this.menuCar.Attachments.ContainsKey(AttachmentSlot.Hat))
            {
                currentAttachment = this.menuCar.Attachments[AttachmentSlot.Hat];
            }

            // Find index
            int index = this.hatAttachments.FindIndex(a => a == currentAttachment || (currentAttachment && a && a.Name == currentAttachment.Name));
            // Adding Count before the modulo keeps the result non-negative. With four entries,
            // index 0 goes to 3.
            index = (index - 1 + this.hatAttachments.Count) % this.hatAttachments.Count;

            StartCoroutine(this.ChangeAttachment(AttachmentSlot.Hat, this.hatAttachments[index]));
        }

        /// <summary>
        /// Text and color for the buy button in one state. It is serializable so it can be edited
        /// in the inspector.
        /// </summary>
        [System.Serializable]
        public class ButtonSetup
        {
            public string Text;
            public Color Color;

        }
    }
}
