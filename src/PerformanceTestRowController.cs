/*
 * Drives one row of a load test. It logs in as a guest under the object's name, then keeps
 * requesting the global leaderboard and shows running counts of requests sent, succeeded and
 * failed. StartRequest must run first, because SendRequest uses the token that the login callback
 * stores.
 */
using UnityEngine;
using UnityEngine.UI;

public class PerformanceTestRowController : MonoBehaviour
{
    public Text txtName;
    public Text txtStatus;
    public float delay = 1f;

    private string accessToken;
    private int requestCount;
    private int successCount;
    private int failCount;

    public void StartRequest()
    {
        if (txtName != null)
        {
            txtName.text = name;
        }
        SetStatus("Login...");
        WebserviceHelper.Instance.Login("guest", "guest", name, (success, error, response) =>
        {
            if (!success || response == null)
            {
                SetStatus("Login failed: " + (error != null ? error.message : string.Empty));
                return;
            }
            accessToken = response.accessToken;
            // Repeats every delay seconds without waiting for earlier replies, so the sent count
            // can run ahead of ok plus failed.
            InvokeRepeating("SendRequest", delay, delay);
        });
    }

    void SendRequest()
    {
        requestCount++;
        WebserviceHelper.Instance.LoadGlobalLeaderboard(accessToken, (success, error, response) =>
        {
            if (success)
            {
                successCount++;
            }
            else
            {
                failCount++;
            }
            // Refreshes the row after each reply. For example, "5 sent, 3 ok, 1 failed" means one
            // request is still outstanding.
            SetStatus(string.Format("{0} sent, {1} ok, {2} failed", requestCount, successCount, failCount));
        });
    }

    void SetStatus(string status)
    {
        if (txtStatus != null)
        {
            txtStatus.text = status;
        }
    }
}
