/*
 * Lists the photos saved in the app's persistent Photo folder, newest first by creation time, and
 * keeps one mark flag per photo for multi-select deletion. Indexes into files and marks line up,
 * and the cell views and scroller address photos by that shared index.
 */
using UnityEngine;
using System.IO;
using System.Linq;
using System;

public class AlbumInfoController : MonoBehaviour
{
    public FileInfo[] files;
    public bool[] marks;
    private string filePath;

    void Awake()
    {
        LoadDirectory();
    }

    public void LoadDirectory()
    {
        filePath = Path.Combine(Application.persistentDataPath, "Photo");

		// With no Photo folder, files and marks stay null, and the scroller then reports zero
		// rows.
		if(!Directory.Exists(filePath))
		{
			return;
		}

        DirectoryInfo folderInfo = new DirectoryInfo(filePath);

		files = folderInfo.GetFiles().OrderByDescending(p => p.CreationTime).ToArray();
		// Reloading rebuilds marks to match the new file count, so every mark is cleared.
		marks = new bool[files.Length];
		for(int i = 0; i < files.Length; i++)
		{
			marks[i] = false;
		}
    }

    public void DelMarkFiles()
    {
        filePath = GetPath();
        for (int i = 0; i < marks.Length; i++)
        {
            if (marks[i] == true)
            {
                // Files are removed from disk only; files and marks keep their entries until
                // LoadDirectory runs again.
                string path = Path.Combine(filePath, files[i].Name);
                if (File.Exists(path))
                {
					File.Delete(path);
				}
            }
        }
    }

    public void DelOneFile(string _filename)
    {
        filePath = GetPath();
        for (int i = 0; i < marks.Length; i++)
        {
            string path = Path.Combine(filePath, files[i].Name);
            // A match needs the full path, in the same form GetFileName builds, not just the file
            // name.
            if (path == _filename)
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                    return;
                }
            }
        }
    }

    public string GetPath()
    {
        string path = Path.Combine(Application.persistentDataPath, "Photo");
        return path;
    }

    public string GetFileName(int index)
    {
        string path = Path.Combine(filePath, files[index].Name);
        return path;
    }

    public string GetFileDate(int index)
    {
        DateTime dt = files[index].CreationTime.Date;
        // Zero padding gives a fixed year/MM/dd form, so month 3 and day 5 become 03 and 05.
        string s = dt.Year.ToString() + "/" + dt.Month.ToString("00") + "/" + dt.Day.ToString("00");
        return s;
    }

    public bool CheckHasMark()
    {
        foreach (bool b in marks)
        {
            if (b == true)
            {
                return true;
            }
        }
        return false;
    } 
}
