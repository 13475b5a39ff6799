/*
 * Message box view. The static Show packs the text, a set of button flags and a callback into a
 * MessageBoxInfo and opens the box through UIManager. OnShow reads that info, fills the text and
 * enables one label per set flag in a fixed order; with no flags the box hides itself after three
 * seconds. A click on a button is parsed back to its flag from the GameObject name and passed to
 * the callback, and a click elsewhere flashes the first button.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_MessageBox : UIBase
{
    public UILabel messageLabel;
    public UIGrid buttonGrid;

    MessageBoxInfo info;

    #region fields
    public List<UILabel> _buttons = new List<UILabel>();

    /// <summary>
    /// The values are bit flags combined with |; for example, OK | Cancel is 3.
    /// </summary>
    public enum MessageButton
    {
        [Description("无")]
        None = 0,
        [Description("#OK")]
        OK = 1,
        [Description("#Cancel")]
        Cancel = 2,
        [Description("#Iknow")]
        IKnow = 4,
        [Description("#Yes")]
        Yes = 8,
        [Description("#No")]
        No = 16,
    }

    public class MessageBoxInfo
    {
        public string text; //弹窗内容
        public MessageButton button; //弹窗响应按钮
        public Action<MessageButton> callback;
    }
    #endregion

    #region window
    public static void Show(string message, MessageButton button = MessageButton.OK, Action<MessageButton> callback = null)
    {
        MessageBoxInfo info = new MessageBoxInfo();
        info.text = message;
        info.button = button;
        info.callback = callback;
        MBSingleton<UIManager>.Instance.ShowUI<UI_MessageBox>(info);
    }
    public static void Close()
    {
        MBSingleton<UIManager>.Instance.CloseUI<UI_MessageBox>();
    }
    #endregion
    #region life
    protected override void OnShow()
    {
        base.OnShow();

        // Set by UIBase.Show just before OnShow runs.
        info = _parameterExtend as MessageBoxInfo;

        if (info == null)
        {
            UnityEngine.Debug.LogError("MessageBoxInfo Is Null!");
            Hide();
            return;
        }

        messageLabel.text = info.text;
        //按钮初始化
        foreach (UILabel v in _buttons)
        {
            v.gameObject.SetActive(false);
        }
        if (info.button == MessageButton.None)
        {
            //无任何按钮，等待自动消失
            Invoke("Hide", 3);
        }
        else
        {
            // Slots fill in this order, not in flag order. For example, OK | Cancel puts OK in
            // slot 0 and Cancel in slot 1. _buttons needs at least as many labels as there are
            // flags set.
            int idx = 0;
            SetButtonState(ref idx, MessageButton.Yes);
            SetButtonState(ref idx, MessageButton.OK);
            SetButtonState(ref idx, MessageButton.IKnow);
            SetButtonState(ref idx, MessageButton.No);
            SetButtonState(ref idx, MessageButton.Cancel);
        }
        if (buttonGrid)
        {
            buttonGrid.Reposition();
        }
    }

    private void SetButtonState(ref int id,MessageButton buttonType)
    {
        if ((info.button & buttonType) > 0)
        {
            _buttons[id].gameObject.SetActive(true);
            _buttons[id].text = UI_Localization.GetLocalText(Helper.GetDescription(buttonType));
            // Renamed to the flag name so that OnClickEventEntry can parse the click back.
            _buttons[id].gameObject.name = buttonType.ToString();
            id++;
        }
    }
    #endregion
    #region callback
    public override void OnClickEventEntry(GameObject clickedObj)
    {
        // IsDefined checks for the exact enum name, so only a renamed button matches; clicks from
        // the backdrop or other children go to the flash branch.
        if (Enum.IsDefined(typeof(MessageButton), clickedObj.name))
        {
            MessageButton option = (MessageButton)Enum.Parse(typeof(MessageButton), clickedObj.name);
            if (info.callback != null)
            {
                // With a callback the box stays open, and the callback has to close it, for
                // example with Close.
                info.callback(option);
            }else
                Hide();
        }
        else
        {
            if (_buttons.Count > 0)
            {
                StartCoroutine(OnFlash(3));
            }
        }
    }
    
    /// <summary>
    /// Sends OnHover true and then false to the first label, 0.1 s apart, flashTime times; called
    /// with 3, it lasts 0.6 s.
    /// </summary>
    private IEnumerator OnFlash(int flashTime)
    {
        for(int i=0;i< flashTime; ++i)
        {
            _buttons[0].SendMessage("OnHover", true);
            yield return new WaitForSeconds(0.1f);
            _buttons[0].SendMessage("OnHover", false);
            yield return new WaitForSeconds(0.1f);
        }
        yield break;
    }
    #endregion
}
