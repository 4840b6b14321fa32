/*
 * Shows the cause of death as two colored lines: the caster's text as the title and the method's
 * text below it, each colored by its own serializable TextInfo pair.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoseScreen : UIPage
{
    [SerializeField]
    private Text causeOfDeathTitleText;

    [SerializeField]
    private Text causeOfDeathActionText;

    [System.Serializable]
    public struct TextInfo
    {
        [SerializeField]
        public string text;

        [SerializeField]
        public Color color;

        public TextInfo(string text, Color color)
        {
            this.text = text;
            this.color = color;
        }
    }

    public void SetLoseText(TextInfo casterInfo, TextInfo methodInfo)
    {
        causeOfDeathTitleText.text = casterInfo.text;
        causeOfDeathActionText.text = methodInfo.text;

        causeOfDeathTitleText.color = casterInfo.color;
        causeOfDeathActionText.color = methodInfo.color;
    }
}
