/*
 * Shows one egg slot in a list. SetData restarts a coroutine that turns the egg image, chest
 * piece, buttons and texts on or off according to the slot's status. For a hatching egg it starts
 * a countdown that reads data.endTime once a second and raises onFinishCountdown when no time is
 * left. Clicks are routed by status: a hatched slot sends its data to onClickOpen, and any other
 * non-empty slot sends the controller to onClick. SetData and the countdown both call
 * StopAllCoroutines before starting their own coroutine, so an older setup or countdown on this
 * component does not keep running beside the new one.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using MonsterTrainer;

public class EggController : MonoBehaviour
{
        public Action<EggController>            onFinishCountdown;

        public Action<EggController>            onClick; 

        public Action<EggSlotData>              onClickOpen; 

        public Animator                         anim;
        public Image                            imgEgg;
        public GameObject                       chestPiece01;
        public GameObject                       content;
        public Button                           btnOpen;
        public Image                            btnOpenBody;
        public Text                             txtCountdown;
        public Text                             txtDuration;


        public EggSlotData                      data;

        //============================================================

        public void SetData(EggSlotData data)
        {
            this.data = data;
            StopAllCoroutines();
            StartCoroutine(SetDataCoroutine(data));
        }

        IEnumerator SetDataCoroutine(EggSlotData data)
        {
            // A null slot and a slot with status Null are both shown as empty: all visuals are
            // hidden and the animator goes back to Idle.
            if (data == null || data.status == EggStatus.Null)
            {
                imgEgg.gameObject.SetActive(false);
                 chestPiece01.SetActive(false);
                content.SetActive(false);
                anim.SetTrigger("Idle");
            }
            else
            {
                content.SetActive(true);
                imgEgg.gameObject.SetActive(true);
                 chestPiece01.SetActive(true);
                imgEgg.sprite = GameInformation.instance.GetItemInfo(data.egg).icon;
                // Waits until the highlight on the open button is hidden before any
                // status-specific setup, so the rest of the setup runs only after that finishes.
                yield return HighlighterManager.StartSetVisible(btnOpenBody, false);
                switch (data.status)
                {
                    case EggStatus.NewEgg:
                        txtCountdown.gameObject.SetActive(false);
                        btnOpen.gameObject.SetActive(false);
                        // A new egg gets the NewEgg animation only when the store reports that an
                        // egg can be hatched now; otherwise it stays Idle.
                        if (DataManager.Instance.inventoryData.eggStoreData.canHatchEgg)
                        {
                            anim.SetTrigger("NewEgg");
                        }
                        else
                        {
                            anim.SetTrigger("Idle");
                            EggInfo info = (EggInfo)GameInformation.instance.GetItemInfo(data.egg);
                        }
                        txtDuration.gameObject.SetActive(true);
                        // hatchTime is read as seconds, so 7200 / 60 / 60 shows "2h".
                        txtDuration.text = ((EggInfo)GameInformation.instance.GetItemInfo(data.egg)).hatchTime / 60 / 60 + "h";
                        break;
                    case EggStatus.Hatching:
                        btnOpen.gameObject.SetActive(false);
                        txtCountdown.gameObject.SetActive(true);                        
                        // No yield follows this call, so the animation trigger and the duration
                        // text below still run in the same step.
                        StartCountdownHatchTime();
                        anim.SetTrigger("Hatching");
                        txtDuration.gameObject.SetActive(false);
                        break;
                    case EggStatus.Hatched:
                    default:
                        btnOpen.gameObject.SetActive(true);
                        // The result is not waited on here, so the open button can appear before
                        // its highlight has finished showing.
                        HighlighterManager.StartSetVisible(btnOpenBody, true);
                        txtCountdown.gameObject.SetActive(false);
                        txtDuration.gameObject.SetActive(false);
                        anim.SetTrigger("Hatched");
                        break;
                }
            }
        }

        //============================================================

        void StartCountdownHatchTime()
        {
            StopAllCoroutines();
            StartCoroutine(CountdownHatchTime());
        }

        IEnumerator CountdownHatchTime()
        {
            int timeLeft = 0;

            EggInfo info = (EggInfo)GameInformation.instance.GetItemInfo(data.egg);

            // Rounds down the seconds left until endTime, which is measured against the local
            // clock. For example, 90.7 seconds left gives 90, shown as "00:01:30". If endTime has
            // already passed, the loop is skipped and onFinishCountdown fires at once.
            timeLeft = (int)Math.Floor((data.endTime - DateTime.Now).TotalSeconds);
            UpdateTextCountdown(timeLeft);

            while (timeLeft > 0)
            {
                yield return Yielders.Get(1f);
                // The time left is read from the clock again on each tick instead of being
                // decremented, so delays between ticks do not add up.
                timeLeft = (int)Math.Floor((data.endTime - DateTime.Now).TotalSeconds);
                UpdateTextCountdown(timeLeft);
            }

            if (onFinishCountdown != null)
                onFinishCountdown(this);
        }

        //============================================================
        #region Events

        public void OnClick()
        {
            // data must not be null here. A hatched egg opens directly, a Null slot ignores the
            // click, and any other status is passed to onClick.
            if (data.status == EggStatus.Hatched)
            {
                OnButtonOpenClick();
            }
            else if (data.status != EggStatus.Null && onClick != null)
            {
                onClick(this);
            }
        }

        public void OnButtonOpenClick()
        {
            if (onClickOpen != null)
                onClickOpen(data);
        }

        #endregion
        //============================================================

        void UpdateTextCountdown(int timeLeft)
        {
            // Splits seconds into hours, minutes and seconds. 3725 gives "01:02:05". Hours have no
            // cap at 24, so 90000 gives "25:00:00".
            txtCountdown.text = String.Format("{0:00}:{1:00}:{2:00}", (timeLeft / 60 / 60), ((timeLeft / 60) % 60), (timeLeft % 60));
        }
}
