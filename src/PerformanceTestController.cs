/*
 * Runs a load test from UI fields. StartBot starts a coroutine that creates one row per index from
 * the from field up to but not including the to field. Each row is named prefix plus index, given
 * the per-request delay and started, and the coroutine waits rowDelay seconds before the next. The
 * coroutine handle is kept so StopBot can halt spawning partway, then cancel pending invokes on
 * every row made so far and destroy them.
 */
using System.Collections.Generic;
using BestHTTP;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class PerformanceTestController : MonoBehaviour
{
  public PerformanceTestRowController prefab;
  public Transform rowContainers;

  public InputField inputNamePrefix;
  public InputField inputFrom;
  public InputField inputTo;
  public InputField inputRowDelay;
  public InputField inputRequestDelay;

  List<PerformanceTestRowController> rows = new List<PerformanceTestRowController>();
	/// <summary>
	/// Reads the web service singleton and raises the HTTP client's per-server connection limit to
	/// 255 with zero idle time. runInBackground keeps requests running when the app loses focus.
	/// </summary>
	void Start () {
	  WebserviceHelper helper = WebserviceHelper.Instance;
      Application.runInBackground = true;
      HTTPManager.MaxConnectionPerServer = System.Convert.ToByte(255);
      HTTPManager.MaxConnectionIdleTime = TimeSpan.FromSeconds (0);
	}

  private IEnumerator startBorCoroutine;

  public void StartBot() {
    this.startBorCoroutine = StartBotCoroutine();
    StartCoroutine(this.startBorCoroutine);
  }

  IEnumerator StartBotCoroutine() {
    string namePrefix = inputNamePrefix.text;
    // int.Parse and float.Parse throw on empty or non-numeric fields, which ends the coroutine
    // before any row is made.
    int from = int.Parse(inputFrom.text);
    int to = int.Parse(inputTo.text);
    float rowDelay = float.Parse(inputRowDelay.text);
    float requestDelay = float.Parse(inputRequestDelay.text);

    // The upper bound is exclusive: from 3 to 6 makes rows prefix3, prefix4 and prefix5, and from
    // >= to makes none.
    for (int i = from; i < to; i++) {
      PerformanceTestRowController row = Instantiate(this.prefab);
      row.name = namePrefix + i.ToString();
      row.delay = requestDelay;
      row.gameObject.SetActive(true);
      row.StartRequest();

      row.transform.SetParent(this.rowContainers);
      this.rows.Add(row);
      yield return new WaitForSeconds(rowDelay);
    }

    // The handle is reset when the loop ends, so StopBot calls StopCoroutine only while spawning
    // is still running.
    this.startBorCoroutine = null;
  }

  public void StopBot() {
    if (this.startBorCoroutine != null) {
      this.StopCoroutine(this.startBorCoroutine);
      this.startBorCoroutine = null;
    }
    this.rows.ForEach(x => {
      x.CancelInvoke();
      Destroy(x.gameObject);
    });

    this.rows.Clear();
  }
}
