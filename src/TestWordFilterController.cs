/*
 * Test screen for WordCensor: a button click censors the input field's text, then shows the result
 * and the milliseconds from the click until the censor's callback ran.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Diagnostics;

public class TestWordFilterController : MonoBehaviour
{
    public InputField inputField;
    public Text txtResult;
    public Text txtCountTime;

    public WordFilterInfo wordFilterInfo;

    WordCensor wordCensor;

    [TextAreaAttribute]
    public string _tmpText = "May ngu nhu cho, con cac, di me may haha";

    void Awake()
    {
        wordCensor = new WordCensor(wordFilterInfo);
    }

    public void OnButtonTestClicked()
    {
        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();

        // The stopwatch is stopped inside the callback, so the time covers any delay before the
        // censor reports back.
        wordCensor.CensorText(inputField.text, (bool _isTextCorrect, string _textResult) => {
            stopwatch.Stop();

            txtResult.text = _textResult;
            txtCountTime.text = stopwatch.ElapsedMilliseconds + string.Empty;
        });
    }
}
