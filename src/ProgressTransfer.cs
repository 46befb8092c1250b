/*
 * Copies the three LocalDataManager PlayerPrefs entries to and from the system clipboard as text,
 * one "KEY: value" line per key.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class ProgressTransfer
{
    private string[] _progressKeys = new string[] {
        "AI_KEY",
        "FV_KEY",
        "PROGRESS_KEY"
    };

    public string getProgress()
    {
        StringBuilder sb = new StringBuilder(4096);
        for(int i = 0; i < _progressKeys.Length; ++i)
        {
            addRecord(sb, _progressKeys[i]);
        }
        return sb.ToString();
    }

    public void copyProgressToClipboard()
    {
        UniClipboard.SetText(getProgress());
    }

    public void tryRestoreProgress()
    {
        string line = UniClipboard.GetText();
        if(string.IsNullOrEmpty(line))
        {
            return;
        }
        using(StringReader sr = new StringReader(line))
        {
            // Each line is matched by its key prefix, so unrelated lines are skipped, and a value
            // containing line breaks would be cut at the first one.
            while((line = sr.ReadLine()) != null)
            {
                for(int i = 0; i < _progressKeys.Length; ++i)
                {
                    string ppKey = _progressKeys[i];
                    if(line.StartsWith(ppKey))
                    {
                        writeProgressRecord(line, ppKey);
                    }
                }
            }
        }
    }

    void writeProgressRecord(string line, string ppKey)
    {
        // For example, the value in "FV_KEY: {...}" starts at index 8. A line holding only the key
        // stores an empty string, which getPrefsData then returns instead of its default.
        int ppKeyLen_2 = ppKey.Length + 2; // key length with the colon and the space
        string value = (ppKeyLen_2 >= line.Length) ? "" : line.Substring(ppKeyLen_2);
        PlayerPrefs.SetString(ppKey, value);
    }

    static void addRecord(StringBuilder sb, string ppKey)
    {
        sb.Append(ppKey).Append(": ").Append(PlayerPrefs.GetString(ppKey, "")).AppendLine();
    }
}
