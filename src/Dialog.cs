/*
 * Shows modal dialogs one at a time from a queue of models. The static helpers build a Model, add
 * it to the app's single Dialog, fill the widgets from the front of the queue and activate the
 * object. A button or cancel click runs its callback and starts the slide-out animations. When the
 * fade-out animation's event reaches MaybeHide, the object is hidden, the front model is dropped,
 * and the next queued one, if any, is displayed.
 */
using System;
using System.Collections.Generic;

using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;
using scene.ui;

using Action = System.Action;


// ReSharper disable once CheckNamespace
public sealed class Dialog : MonoBehaviour
{
    public Text title;
    public Text message;
    public Button btn1;
    public Text btn1text;
    public Button btn2;
    public Text btn2text;
    public Text coinsNum;

    public Animator bgAnimator;
    public Animator contentAnimator;

    /// <summary>
    /// Immutable settings for one dialog. A null caption2 means only one button is shown, and any
    /// callback may be null.
    /// </summary>
    private sealed class Model
    {
        public readonly string title;
        public readonly string message;
        public readonly string caption1;
        public readonly Action callback1;
        public readonly string caption2;
        public readonly Action callback2;
        public readonly Action cancelCallback;

        public Model(string title, string message, string caption1, Action callback1, string caption2, Action callback2, Action cancelCallback)
        {
            this.title = title;
            this.message = message;
            this.caption1 = caption1;
            this.callback1 = callback1;
            this.caption2 = caption2;
            this.callback2 = callback2;
            this.cancelCallback = cancelCallback;
        }

        /// <summary>
        /// Builds a click handler that disables the pressed button so it cannot be clicked twice
        /// during the slide-out. It runs the callback if there is one, then starts the slide-out;
        /// the dialog is hidden later by MaybeHide.
        /// </summary>
        public static UnityEngine.Events.UnityAction Wrap(Action wrapped, Dialog dialog, Button button)
        {
            return () =>
            {
                // disable button while animating
                button.interactable = false;
                if (wrapped != null) wrapped();
                dialog.SlideOut();
            };
        }
    }
    
    /// <summary>
    /// Pending dialogs. The front entry is the one on screen and stays queued until its fade-out
    /// finishes.
    /// </summary>
    private readonly Queue<Model> _models = new Queue<Model>();

    private static Dialog GetInstance() {
        return App.instance.dialog;
    }

    public static void Error(string message, Action okCallback = null)
    {
        Show(Models.i18n.Get("error"), message, Models.i18n.Get("ok"), okCallback, null, null, null);
    }

    public static void Ok(string title, string message)
    {
        Show(title, message, Models.i18n.Get("ok"), null, null, null, null);
    }

    public static void YesNo(string title, string message, Action yesCallback = null, Action noCallback = null, Action cancelCallback = null) {
        Show(title, message, Models.i18n.Get("yes"), yesCallback, Models.i18n.Get("no"), noCallback, cancelCallback);
    }

    public static void Show(string title, string message, string caption1, Action callback1 = null, string caption2 = null, Action callback2 = null, Action cancelCallback = null)
    {
        var model = new Model(title, message, caption1, callback1, caption2, callback2, cancelCallback);

        // Prepare always reads the front of the queue, so while an earlier dialog is still queued
        // the new model only waits. It is displayed after MaybeHide removes the models ahead of
        // it.
        GetInstance()
            // queue new model
            .Queue(model)
            // display most recent
            .Prepare()
            .Show();
    }

    /// <summary>
    /// Asks for purchase confirmation. On yes, if the price exceeds the user's coins, the coin shop
    /// opens instead and onConfirm is not run; for example, a price of 500 against 300 coins opens
    /// the shop.
    /// </summary>
    public static void ConfirmBuy<T>(int coins, AbstractAction<T> onConfirm, string title = null, string message = null) where T : AResult
    {
        YesNo(
            title ?? Models.i18n.Get("buy.confirm.title"),
            message ?? Models.i18n.Get("buy.confirm.text", "price", coins.ToString("N0")),
            () =>
            {
                if (coins > Models.user.coin) {
                    UiController.overlay.ShowCoinShop(true);
                    return;
                }
                onConfirm.Run();
            }
        );
        // Must follow YesNo, because Prepare hides the coin panel; calling it earlier would leave
        // the price hidden.
        GetInstance().ShowCoins(coins);
    }

    /// <summary>
    /// Runs the cancel callback of the front model, which is the one on screen, then slides out;
    /// unlike the buttons, nothing is disabled here. Peek throws if the queue is empty.
    /// </summary>
    public void OnCancelClick()
    {
        var callback = _models.Peek().cancelCallback;
        if (callback != null) callback();
        SlideOut();
    }

    private void SlideOut()
    {
        bgAnimator.Play("DialogFadeOut");
        contentAnimator.Play("DialogSlideOut");
    }

    private Dialog Queue(Model m)
    {
        _models.Enqueue(m);
        return this;
    }

    private Dialog Prepare()
    {
        // get current model
        var m = _models.Peek();
        
        // The coin panel is hidden on every prepare; only ConfirmBuy shows it again afterwards.
        HideCoins();

        // fill in texts
        title.text = m.title;
        message.text = m.message;

        // fill in buttons
        btn1.SetActive(true);
        btn1.interactable = true;
        btn1text.text = m.caption1;
        
        // The same buttons are reused for every model, so old listeners are removed first;
        // otherwise a click would also fire callbacks of earlier dialogs.
        btn1.onClick.RemoveAllListeners();
        btn1.onClick.AddListener(Model.Wrap(m.callback1, this, btn1));

        // Without a second caption, the button is hidden and its listeners are cleared, so it
        // carries nothing over from a previous dialog.
        if (m.caption2 == null)
        {
            btn2.SetActive(false);
            btn2.onClick.RemoveAllListeners();
        }
        else {
            btn2.SetActive(true);
            btn2.interactable = true;
            btn2text.text = m.caption2;

            btn2.onClick.RemoveAllListeners();
            btn2.onClick.AddListener(Model.Wrap(m.callback2, this, btn2));
        }

        return this;
    }

    private void ShowCoins(int coins) {
        coinsNum.transform.parent.gameObject.SetActive(true);

        // N0 formats with no decimals and with group separators; for example, 1500 becomes 1,500
        // under an English culture.
        coinsNum.text = coins.ToString("N0");
    }

    private void HideCoins() {
        coinsNum.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Animation event handler. Events from any other state are ignored, so hiding happens only
    /// once the DialogFadeOut state finishes.
    /// </summary>
    public void MaybeHide(AnimationEvent e)
    {
        //find out which animation is being finished
        var isFadeOut = e.animatorStateInfo.IsName("DialogFadeOut");
        if (!isFadeOut) return;

        Hide();
        
        // remove model from queue
        _models.Dequeue();
        // The next queued dialog is filled and shown right away; with an empty queue, the dialog
        // stays hidden.
        if (_models.Count > 0)
        {
            Prepare().Show();
        }
    }
    
    private void Show()
    {
        gameObject.SetActive(true);
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }

}
