/*
 * Handles a submitted terminal line. The text is read from the display field and the input is
 * cleared. The text is then split into semicolon-separated commands whose space-separated words,
 * with empty ones dropped, become an argument array while each command is logged.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;

public class menuInputTerminalController : MonoBehaviour
{
    public GameObject terminalInputField;
    public GameObject MainMenu;

    public void submitTerminal()
    {
        String inputText = terminalInputField.GetComponent<TextMeshProUGUI>().text;

        // The field is cleared before parsing, so the text is read into inputText first.
        GetComponent<TMP_InputField>().text = "";

        Debug.Log(inputText);

        // Line breaks become spaces so multi-line input splits like one line. For example, "a
        // b;;c" gives chunks "a  b", "" and "c", and the first yields arguments a and b.
        foreach (String commandChunk in inputText.Replace('\n', ' ').Replace('\r', ' ').Split(';'))
        {
            

            var commandChunkArray = commandChunk.Split(' ');

            List<String> args = new List<String>();
            foreach (String arg in commandChunkArray)
            {
                if (!String.IsNullOrEmpty(arg))
                {
                    args.Add(arg);
                }
            }

            commandChunkArray = args.ToArray();

            Debug.LogFormat("command: {0}", commandChunk);

        }


        GetComponent<TMP_InputField>().text = "";
    }

}
