/*
 * A card that animates another user's name, score and avatar in and out. DoShow starts
 * RoutineShow. If the animator is already in its "Show" state, RoutineShow first plays the Hide
 * trigger and waits for it, then fills the fields and plays the Show trigger. SetValues shows the
 * default avatar at once and swaps in the downloaded texture when the request returns a texture.
 * Each Do method starts its coroutine, stores the handle and returns it so callers can yield on
 * it; each routine clears its own handle when it finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class PassUserController : MonoBehaviour {
    public Animator anim;

    public Text txtScore;
    public Text txtName;
    public RawImage imgAvatar;
    public Texture defaultAvatar;

    string urlAvatar;

    Coroutine coroutineShow;
    Coroutine coroutineBegin;
    Coroutine coroutineEnd;

    public void SetValues(string score, string name, string avatar)
    {
        txtName.text = name;
        txtScore.text = score;
        imgAvatar.texture = defaultAvatar;
        // The previous URL is passed on before urlAvatar is overwritten, while it is still known;
        // on the first call it is null.
        WebserviceHelper.Instance.DeleteImageOnFinishedAction(urlAvatar, this);
        urlAvatar = avatar;
        if (!string.IsNullOrEmpty(avatar))
        {
            // The callback falls back to the default avatar when no texture arrives.
            WebserviceHelper.Instance.GetImage(avatar, this, delegate(Texture2D texture)
            {
                if (texture != null)
                {
                    imgAvatar.texture = texture;
                }
                else
                {
                    imgAvatar.texture = defaultAvatar;
                }
            });
        }
        else
        {
            imgAvatar.texture = defaultAvatar;
        }
    }

    public Coroutine DoShow(string userName, string userScore, string userAvatar)
    {
        // The arguments are swapped here and swapped again inside RoutineShow, so userName ends up
        // as SetValues' name and userScore as its score.
        coroutineShow = StartCoroutine(RoutineShow(userScore, userName, userAvatar));
        return coroutineShow;
    }

    public IEnumerator RoutineShow(string userName, string userScore, string userAvatar)
    {
        AnimatorStateInfo state = anim.GetCurrentAnimatorStateInfo(0);
        // Only layer 0 is checked; a card already showing is hidden before the new values are set.
        if (state.IsName("Show"))
        {
            yield return DoEnd();
        }
        SetValues(userName, userScore, userAvatar);
        yield return DoBegin();
        coroutineShow = null;
    }

    public Coroutine DoBegin()
    {
        coroutineBegin = StartCoroutine(RoutineBegin());
        return coroutineBegin;
    }

    public IEnumerator RoutineBegin()
    {
        anim.SetTrigger("Show");
        yield return anim.WaitForFinish("Show");
        coroutineBegin = null;
    }

    public Coroutine DoEnd()
    {
        coroutineEnd = StartCoroutine(RoutineEnd());
        return coroutineEnd;
    }

    public IEnumerator RoutineEnd()
    {
        anim.SetTrigger("Hide");
        yield return anim.WaitForFinish("Hide");
        coroutineEnd = null;
    }
}
