/*
 * Shows the player's server messages in a dialog, one copy of the messageItem template per entry
 * in ServerData.messageEntities, stacked in a scroll container. Removing an item through
 * destroyItem also removes its entity, decrements the user's message count and lays out the rest
 * again. Accept All walks the list through each item's onAccepted. The instance is created on
 * demand and cleared, with its localisation handler, in DestroyDialog.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Messages : Dialog
{
    private static Messages _instance;

    public Image popupBG;
    public Image container;
    public Button buttonAcceptAll;
    public Text tf_buttonAcceptAll;
    public Text tf_title;

    public ScrollRect scrollRect;

    public Image messagesContainer;

    public List<MessageItem> messages;
    public GameObject messageItem;

    public Button butttonClose;

    public int nChecked;
    public int ableToCheck;

    public static Messages Instance
    {
        get
        {
            if (_instance == null)
            {
                 SetInstance<Messages>(out _instance);
            }

            return _instance;
        }
    }

    public override void Awake()
    {
        _instance = this;
        buttonClose = transform.FindChild("Main/buttonClose").GetComponent<Button>();
        buttonAcceptAll.onClick.AddListener(buttonAcceptAllClick);
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        UpdateLocalization();
        base.Awake();
        buttonAcceptAll.interactable= true;

    }

    public void destroyItem(MessageItem message)
    {
        // Removes the message from the server list, the scene, this list and the user's counter
        // before relaying out, so the stored count stays in step with what is shown.
        ServerData.messageEntities.Remove(message.entity);
        Destroy(message.gameObject);
        messages.Remove(message);
        Main.user.messages--;
        ShowMessages();
    }

    void Update()
    {

    }

    public void InitInfo()
    {
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
        InitMessages();
        DialogManager.ShowDialog(this);
    }

    public void UpdateLocalization()
    {
        tf_buttonAcceptAll.text = Localization.t("popup_messages_button_accept_all");
        tf_title.text = Localization.t("popup_messages_title");
    }

    public void InitMessages()
    {
        // Destroys the items built on an earlier opening, so reopening the dialog never duplicates
        // entries.
        foreach (MessageItem mi in messages)
        {
            Destroy(mi.gameObject);
        }
        messages.Clear();

        foreach (var entity in ServerData.messageEntities)
        {
            MessageItem item = ((GameObject)Instantiate(messageItem.gameObject, messageItem.transform.position,
                messageItem.transform.rotation)).GetComponent<MessageItem>();
            // Assigning the parent keeps the world transform, so the template's local scale is
            // copied back afterwards.
            item.transform.parent = messagesContainer.transform;
            item.transform.localScale = messageItem.transform.localScale;
            item.id = entity.id;
            item.item = entity.item;
            item.type = entity.type;
            item.sid = entity.sid;
            item.entity = entity;
            // The shown name is the last name of the entity looked up by the message's sender id.
            item.tf_nameUser.text = FacebookInterface.Instance.GetEntityById(entity.sid).LastName;
            FacebookInterface.Instance.LoadImage(entity.sid, item.icon);
            messages.Add(item);
        }
        ShowMessages();
    }

    private void btnCheckAllClick()
    {
        SoundCollection.PlaySound(SoundEffects.CHECK_BTN);

    }
    private void btnCheckAllToggleClick(bool IsOn)
    {
    }

    private void ShowMessages()
    {
        int count = 0;
        foreach (MessageItem mi in messages)
        {

            // Each item sits 80 units below the last, starting at -45: three items land at -45,
            // -125 and -205, and the container becomes 3 * 80 + 25 = 265 high so the scroll covers
            // them all.
            mi.rect.anchoredPosition = new Vector2(-5, -80 * count++  - 45);
            if (mi.type == 2) 
                ableToCheck++;
        }
        messagesContainer.rectTransform.sizeDelta = new Vector2(
            messagesContainer.rectTransform.sizeDelta.x, 
            count * 80+25);

        // Accept All is disabled while the list is empty.
        buttonAcceptAll.interactable = messages.Count > 0;
    }

    private void buttonAcceptAllClick()
    {
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
        int count = messages.Count;
            // Always accepts index 0, because onAccepted is expected to remove the item from the
            // list, through destroyItem. If it does not, the same message is accepted count times.
            for (int c = 0; c < count; c++)
            {
                messages[0].onAccepted();
            }
        ShowMessages();
        
    }

    public override void DestroyDialog()
    {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        _instance = null;
        base.DestroyDialog();
    }
}
