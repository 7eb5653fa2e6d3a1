/*
 * Caches downloaded textures by URL and merges concurrent requests for the same URL. LoadImage
 * answers from the cache at once; otherwise it queues the caller's callback and starts an HTTP
 * request only if none is already loading that URL. When the response arrives, the texture is
 * cached, the URL and request leave the in-flight lists, and each queued callback for the URL runs
 * once and is removed. ClearCallback drops all queued callbacks and aborts pending requests after
 * detaching their handlers, so none of them fires later.
 */
using System.Collections.Generic;
using System;
using BestHTTP;
using UnityEngine;

public class WebserviceImageCallbackItem
{
  /// <summary>
  /// Optional owner tag that lets DeleteCallBack(uri, target) remove only one caller's pending
  /// callbacks.
  /// </summary>
  public object target;

  public string imageUrl;

  public Action<Texture2D> callback;
}

public class WebserviceImageLoader
{
  public Dictionary<string, Texture2D> imageStore;

  public List<WebserviceImageCallbackItem> callbacks;

  public List<string> currentLoadingImages;

  public List<HTTPRequest> currentLoadingRequests;

  public WebserviceImageLoader()
  {
    this.imageStore = new Dictionary<string, Texture2D>();
    this.callbacks = new List<WebserviceImageCallbackItem>();
    this.currentLoadingImages = new List<string>();
    this.currentLoadingRequests = new List<HTTPRequest>();
  }

  public void StoreImage(string uri, Texture2D image)
  {
    this.imageStore[uri] = image;
  }

  public Texture2D GetImageFromStore(string uri)
  {
    Texture2D texture2D = null;
    this.imageStore.TryGetValue(uri, out texture2D);
    return texture2D;
  }

  public void DeleteImage(string uri)
  {
    this.imageStore.Remove(uri);
  }

  public void ClearStore()
  {
    this.imageStore.Clear();
  }

  /// <summary>
  /// Returns the request only when this call started one; null URIs, cache hits and calls that join
  /// a download already in flight return null. Example: two calls for the same URL before it loads
  /// give one request and two queued callbacks.
  /// </summary>
  public HTTPRequest LoadImage(string uri, Action<Texture2D> onFinished, object target = null)
  {
    if (uri == null)
      return null;
    Texture2D imageFromStore = this.GetImageFromStore(uri);
    // The cast makes the check use Unity's object equality, which treats a destroyed texture as
    // null, so a cached texture that was destroyed leads to a new download.
    if ((UnityEngine.Object) imageFromStore != (UnityEngine.Object) null)
    {
      onFinished(imageFromStore);
      return null;
    }
    // The callback is saved before the in-flight check, so a caller that joins an existing
    // download is still notified.
    this.SaveCallBack(uri, onFinished, target);
    if (this.currentLoadingImages.Contains(uri))
      return null;
    HTTPRequest request = new HTTPRequest(new Uri(uri));
    request.UseAlternateSSL = false;
    request.Callback = (OnRequestFinishedDelegate) ((req, resp) =>
    {
      // If reading the texture throws, image stays null and the queued callbacks still run with
      // null, so waiters are released.
      Texture2D image = (Texture2D) null;
      try
      {
        image = resp.DataAsTexture2D;
        this.StoreImage(uri, image);
      }
      catch (Exception ex)
      {
        Debug.Log((object) ("Response is not valid:" + ex.Message));
      }
      this.currentLoadingImages.RemoveAll((Predicate<string>) (c => c == uri));
      this.currentLoadingRequests.Remove(request);
      this.InvokeCallBack(uri, image);
    });
    request.Send();
    this.currentLoadingImages.Add(uri);
    this.currentLoadingRequests.Add(request);
    return request;
  }

  private void SaveCallBack(string uri, Action<Texture2D> onFinished, object target = null)
  {
    WebserviceImageCallbackItem imageCallbackItem = new WebserviceImageCallbackItem();
    imageCallbackItem.callback = onFinished;
    imageCallbackItem.imageUrl = uri;
    imageCallbackItem.target = target;
    this.callbacks.Add(imageCallbackItem);
  }

  private void DeleteCallBack(string uri)
  {
    this.callbacks.RemoveAll((Predicate<WebserviceImageCallbackItem>) (c => c.imageUrl == uri));
  }

  /// <summary>
  /// A null target removes nothing, so untagged callbacks are cleared only by completion or
  /// ClearCallback.
  /// </summary>
  public void DeleteCallBack(string uri, object target)
  {
    if (target == null)
      return;
    this.callbacks.RemoveAll((Predicate<WebserviceImageCallbackItem>) (c =>
    {
      if (c.target == target)
        return c.imageUrl == uri;
      return false;
    }));
  }

  /// <summary>
  /// FindAll copies the matches before they run, so callbacks that change the callback list do not
  /// disturb this loop; afterwards every entry for the URL is removed.
  /// </summary>
  private void InvokeCallBack(string uri, Texture2D texture)
  {
    List<WebserviceImageCallbackItem> all = this.callbacks.FindAll((Predicate<WebserviceImageCallbackItem>) (c => c.imageUrl == uri));
    for (int index = 0; index < all.Count; ++index)
      all[index].callback(texture);
    this.DeleteCallBack(uri);
  }

  public void ClearCallback()
  {
    this.callbacks.Clear();
    this.currentLoadingImages.Clear();
    for (int index = 0; index < this.currentLoadingRequests.Count; ++index)
    {
      this.currentLoadingRequests[index].Callback = (OnRequestFinishedDelegate) null;
      this.currentLoadingRequests[index].Abort();
    }
    this.currentLoadingRequests.Clear();
  }
}
