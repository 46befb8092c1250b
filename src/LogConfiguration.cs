/*
 * Keeps the list of log file names to send, saved as JSON in logConfig.json inside the logs
 * folder. load must run before addLog or removeLog because it creates the list. Every change to
 * the list writes the whole list back at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Engine.FileSystem;
using LitJson;

public class LogConfiguration 
{
    private readonly IFileSystem _fileSystem;
    public List<string> logsToSend;
    private string _configFile;
    private const string CONFIG_FILE = "logConfig.json";

    public LogConfiguration(string logsFolder, IFileSystem fileSystem)
    {
        _fileSystem = fileSystem;
        _configFile = Path.Combine(logsFolder, CONFIG_FILE);
    }

    public void addLog(string file)
    {
        // Names already in the list are ignored, so the list has no duplicates.
        if(!logsToSend.Contains(file))
        {
            logsToSend.Add(file);
            save();
        }
    }

    public void removeLog(string file)
    {
        var index = logsToSend.IndexOf(file);
        if(index >= 0)
        {
            logsToSend.RemoveAt(index);
            save();
        }
    }

    public void load()
    {
        if (_fileSystem.fileExists(_configFile))
        {
            var json = _fileSystem.readAllText(_configFile);
            logsToSend = JsonMapper.ToObject<List<string>> (json);
        }else
        {
            logsToSend = new List<string> ();
        }
    }

    void save()
    {
        var json = JsonMapper.ToJson(logsToSend);
        _fileSystem.writeAllText(_configFile, json);
    }
}
