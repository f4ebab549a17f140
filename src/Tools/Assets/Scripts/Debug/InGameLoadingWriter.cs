/*
 * Keeps a text file of in-game load times in the persistent data folder. Activate reads any
 * existing contents into Data, PrepareToWrite opens the file, Write and WriteLine add text, and
 * Close closes the file and rereads it into Data. Activate must run before PrepareToWrite, and
 * PrepareToWrite before any write call.
 */
using UnityEngine;
using System.IO;
using System;

public class InGameLoadingWriter : MonoBehaviourSingletonPersistent<InGameLoadingWriter>
{
	#region Private parameters
	
	private FileInfo m_FileInfo;
	private StreamWriter m_FileWriter;

    private string m_Data;

    private DateTime m_StartTime;
    private DateTime m_EndTime;
	
	#endregion

    #region Public properties

    public string Data
    {
        get
        {
            return m_Data;
        }
    }

    public DateTime StartTime
    {
        set
        {
            m_StartTime = value;
        }
    }

    public DateTime EndTime
    {
        set
        {
            m_EndTime = value;
        }
    }

    /// <summary>
    /// Seconds between the set start and end times, for example 2.25 for an end 2250 ms after the
    /// start. The value is negative if the end precedes the start.
    /// </summary>
    public float LoadingTime
    {
        get
        {
            TimeSpan span = m_EndTime - m_StartTime;
            float retVal = (float)span.TotalSeconds;
            return retVal;
        }
    }

    #endregion
	
	public void Activate () 
	{
		m_FileInfo = new FileInfo(Application.persistentDataPath + "\\InGameLoadTimes.txt");
		if (m_FileInfo.Exists)
		{
            StreamReader reader = File.OpenText(Application.persistentDataPath + "\\InGameLoadTimes.txt");
            m_Data = reader.ReadToEnd();

			reader.Close();
		}
	}
	
	/// <summary>
	/// CreateText creates or truncates the file, so each write session replaces the previous
	/// contents rather than appending.
	/// </summary>
	public void PrepareToWrite()
	{
		if (!m_FileInfo.Exists)
		{
			m_FileWriter = m_FileInfo.CreateText();
		}
		else
		{
			m_FileWriter = m_FileInfo.CreateText();
		}
	}

    public void Write(string line)
    {
        m_FileWriter.Write(line);
    }
	
	public void WriteLine(string line)
	{
        m_FileWriter.WriteLine(line);
	}
	
	public void Close()
	{
		m_FileWriter.Close();

        StreamReader reader = File.OpenText(Application.persistentDataPath + "\\InGameLoadTimes.txt");
        m_Data = reader.ReadToEnd();

        reader.Close();
	}
}
