/*
 * Scrolls a vertical stack of background tiles downward every frame and moves each tile that drops
 * below the camera back to the top of the stack. Start sets the speed and launches the scroll
 * coroutine, which runs for the component's lifetime. Other code can change currentSpeed at any
 * time. The ChangeSpriteBg overloads and LoadAsyncSpriteBg put the same sprites on every tile. The
 * path-based ones build a texture from raw image bytes and keep only the newest one alive through
 * lastTextureBg.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One tile: the scroller moves myObject, and the sprite setters write to the three renderers.
/// </summary>
[Serializable]
public class BackgroundDetail    {
    public GameObject myObject;
    public SpriteRenderer bg;
    public SpriteRenderer bannerLeft;
    public SpriteRenderer bannerRight;
}

public class BackgroundController : MonoBehaviour {
    public List<BackgroundDetail> bgDetails;
    public Vector2 sizeOfBg;
    /// <summary>
    /// Texture built by the latest path-based load. It is destroyed when the next one replaces it,
    /// so this class holds at most one such texture.
    /// </summary>
    Texture2D lastTextureBg;
    public float currentSpeed {
        get;
        set;
    }
    public float speedNormal = 2f;
    public float speedFightBoss = 1f;
    public float speedAfterFightBoss = 10f;

    void Start () {
        currentSpeed = speedNormal;
        StartCoroutine(DoActionMove());
    }

    /// <summary>
    /// Each frame the topmost tile is found first, then every tile moves down by currentSpeed *
    /// Time.deltaTime. Any tile whose top edge has reached the camera's bottom edge is then placed
    /// one tile height above the topmost tile. The topmost tile moved by the same amount, so the
    /// recycled tile lands flush on top. Example: tile height 10, camera at y 0 with view height 10
    /// gives a bottom edge of -5. A tile at y -10 has its top at -5, so it jumps to the topmost
    /// tile's y plus 10.
    /// </summary>
    IEnumerator DoActionMove() {
        while (true) {
            yield return null;
            if (bgDetails != null) {
                if (bgDetails.Count > 1) {
                    GameObject lastObj = bgDetails[0].myObject;
                    for (int i = 0; i < bgDetails.Count; i++) {
                        Vector3 pos = bgDetails[i].myObject.transform.position;
                        if (lastObj.transform.position.y < pos.y) {
                            lastObj = bgDetails[i].myObject;
                        }
                    }

                    for (int i = 0; i < bgDetails.Count; i++) {
                        Vector3 pos = bgDetails[i].myObject.transform.position;
                        pos.y -= currentSpeed * Time.deltaTime;
                        bgDetails[i].myObject.transform.position = pos;
                    }

                    for (int i = 0; i < bgDetails.Count; i++) {
                        Vector3 pos = bgDetails[i].myObject.transform.position;
                        Vector3 posCamera = Camera.main.transform.position;
                        if (pos.y + sizeOfBg.y / 2f <= posCamera.y - Constant.SizeOfCamera().y / 2f) {
                            pos.y = lastObj.transform.position.y + sizeOfBg.y;
                            bgDetails[i].myObject.transform.position = pos;
                        }
                    }
                }
            }
        }
    }

    public void ChangeSpriteBg(Sprite _spriteBg, Sprite _spriteBannerLeft, Sprite _spriteBannerRight) {
        for (int i = 0; i < bgDetails.Count; i++) {
            bgDetails[i].bg.sprite = _spriteBg;
            bgDetails[i].bannerLeft.sprite = _spriteBannerLeft;
            bgDetails[i].bannerRight.sprite = _spriteBannerRight;
        }
    }

    public void ChangeSpriteBg(string _spriteBg, Sprite _spriteBannerLeft, Sprite _spriteBannerRight) {
        TextAsset _spriteTextAsset = Resources.Load<TextAsset>(_spriteBg);
        // LoadImage resizes this 2x2 placeholder to the decoded image, so the rect below covers
        // the whole picture.
        Texture2D _tex = new Texture2D(2, 2, TextureFormat.RGB24, false);
        _tex.LoadImage(_spriteTextAsset.bytes);
        Rect rec = new Rect(0, 0, _tex.width, _tex.height);
        Sprite _tmpSprite = Sprite.Create(_tex, rec, new Vector2(0.5f, 0.5f));

        for (int i = 0; i < bgDetails.Count; i++) {
            bgDetails[i].bg.sprite = _tmpSprite;
            bgDetails[i].bannerLeft.sprite = _spriteBannerLeft;
            bgDetails[i].bannerRight.sprite = _spriteBannerRight;
        }
        // The old texture is destroyed only after every renderer points at the new sprite.
        if (lastTextureBg != null) {
            Destroy(lastTextureBg);
        }
        lastTextureBg = _tex;
    }

    /// <summary>
    /// Returns the Coroutine so callers can yield until the new background is in place.
    /// </summary>
    public Coroutine LoadAsyncSpriteBg(string _pathBg, Sprite _spriteBannerLeft, Sprite _spriteBannerRight) {
        return StartCoroutine(DoActionLoadAsyncSpriteBg(_pathBg, _spriteBannerLeft, _spriteBannerRight));
    }

    /// <summary>
    /// Same steps as the string overload, spread over frames. It waits for the asynchronous
    /// Resources load, waits a frame after decoding, and waits another frame after swapping sprites
    /// before destroying the previous texture.
    /// </summary>
    IEnumerator DoActionLoadAsyncSpriteBg(string _pathBg, Sprite _spriteBannerLeft, Sprite _spriteBannerRight) {
        ResourceRequest _loadSpriteBg = Resources.LoadAsync<TextAsset>(_pathBg);
        yield return _loadSpriteBg;
        TextAsset _spriteTextAsset = (TextAsset)_loadSpriteBg.asset;
        Texture2D _tex = new Texture2D(2, 2, TextureFormat.RGB24, false);
        _tex.LoadImage(_spriteTextAsset.bytes);
        yield return null;
        Rect rec = new Rect(0, 0, _tex.width, _tex.height);
        Sprite _tmpSprite = Sprite.Create(_tex, rec, new Vector2(0.5f, 0.5f));

        for (int i = 0; i < bgDetails.Count; i++) {
            bgDetails[i].bg.sprite = _tmpSprite;
            bgDetails[i].bannerLeft.sprite = _spriteBannerLeft;
            bgDetails[i].bannerRight.sprite = _spriteBannerRight;
        }

        yield return null;
        if (lastTextureBg != null) {
            Destroy(lastTextureBg);
        }
        lastTextureBg = _tex;
    }
}

/// <summary>
/// Matches the arguments of the path-based background setters: a Resources path plus two banner
/// sprites.
/// </summary>
[Serializable]
public class StyleBackGround    {
    public string bgPath;
    public Sprite bannerLeft;
    public Sprite bannerRight;
}
