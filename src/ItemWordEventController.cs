/*
 * Handles a collectible letter item. Awake maps each character of stWords to the sprite at the
 * same index in spriteWords, and SetWordInfo shows the sprite for the item's letter. When the item
 * is collected while active and collectable, it plays a sound and an effect and appends its letter
 * to the collected word, but only for an active player who is not waiting to revive. It then runs
 * the callback and destroys itself.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using MonsterTrainer;
using I2.Loc;

public class ItemWordEventController : ItemController
{
    public Dictionary<string, Sprite> myWord { get; set; }

    public string          stWords           = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

    public  List<Sprite>      spriteWords;
    public  SpriteRenderer    myTextSprite;
    public  string            myContent       = string.Empty;

    void Awake()
    {
        myWord = new Dictionary<string, Sprite>();
        char[] listChar = stWords.ToCharArray();

        // spriteWords needs at least as many entries as stWords has characters. A repeated
        // character in stWords would make Add throw.
        for (int i = 0; i < listChar.Length; i++)
        {
            string valueWord = new string(listChar[i], 1);
            myWord.Add(valueWord, spriteWords[i]);
        }
    }

    public void SetWordInfo(string _content)
    {
        myContent = _content;

        // Content that is not a key, such as a lower-case letter, a digit or more than one
        // character, leaves the item with no sprite.
        if (myWord.ContainsKey(myContent))
        {
            myTextSprite.sprite  = myWord[myContent];
        }
        else
        {
            myTextSprite.sprite = null;
        }
    }

    public override void XuLyAnItem(IMountController _pcPlayerController, Action _onFinished = null)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (!canBeCollected)
        {
            return;
        }

        if (_pcPlayerController.gameObject != null && _pcPlayerController.gameObject.activeSelf && _pcPlayerController.currentState != IMountController.State.waitToRevive)
        {
            AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.collectItem, 1.0f);
            GamePlayManager.instance.effectManager.CreateEffect(effectCollectedPrefab, myTransform.position, null);

            GamePlayManager.instance.collectionInfo.wordEventCollected += myContent;
        }

        // The callback and SelfDestruction run even when the player check fails; only the sound,
        // effect and letter are skipped.
        if (_onFinished != null)
        {
            _onFinished();
        }

        SelfDestruction();
    }
}
