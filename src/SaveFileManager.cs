/*
 * Lists the text save files found in one folder as clickable boxes, saves, loads and deletes them,
 * and forwards button presses to the App as string codes. savefiles and savefileNames are parallel
 * lists kept in the same order, so an index found by name picks the matching SaveFile, and
 * SyncSaveFiles writes that index into each SaveFile and box. StartCall must run first, since it
 * builds the lists, reads the folder and lays out the boxes before wiring the buttons. SaveFile
 * holds a name, date and data, and SaveData is a base whose virtual members do nothing until
 * overridden.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class SaveFileManager : MonoBehaviour
{
   App parent;

   public RectTransform mainRect;
   public RectTransform contentRect;
   public GameObject savefileBoxPrefab;
   public TMP_InputField savefileInput;
   public TMP_InputField appSavefileInput;
   public Button backButton, deleteButton, saveButton, loadButton;

   /// <summary>
   /// Height of one box, read from the prefab and used both as the row step and to size the scroll
   /// content.
   /// </summary>
   float savefileBoxHeight;

   [HideInInspector]
   public List<SaveFile> savefiles;
   GUIObject savefileSelected;
   List<GUIObject> savefileBoxes;
   List<string> savefileNames;

   string saveFolder;

   public const string SAVE = "SFM_SAVE";
   public const string BACK = "SFM_BACK";
   public const string DELETE = "SFM_DELE";
   public const string LOAD = "SFM_LOAD";

   public void StartCall(App a, string save)
   {
      parent = a;
      saveFolder = save;

      savefileBoxes = new List<GUIObject>();
      savefileNames = new List<string>();
      savefiles = new List<SaveFile>();
      savefileSelected = null;

      savefileBoxHeight = savefileBoxPrefab.GetComponent<RectTransform>().sizeDelta.y;
      savefileBoxPrefab.SetActive(false);

      FindFiles();
      SyncSaveFiles();

      backButton.onClick.AddListener(delegate { parent.ButtonClicked(BACK); });
      saveButton.onClick.AddListener(delegate { parent.ButtonClicked(SAVE); });
      deleteButton.onClick.AddListener(delegate { parent.ButtonClicked(DELETE); });
      loadButton.onClick.AddListener(delegate { parent.ButtonClicked(LOAD); });

      savefileInput.onEndEdit.AddListener(delegate { SyncInputs(false); });
   }

   /// <summary>
   /// Returns the entry with this name, or adds a new in-memory entry dated now; nothing is written
   /// to disk and no box is made until the next SyncSaveFiles.
   /// </summary>
   public SaveFile GetSaveFile(string n)
   {
      int index = savefileNames.IndexOf(n);

      if(index >=0)
      {
         return savefiles[index];
      }

      SaveFile s = new SaveFile(n);
      savefiles.Add(s);
      savefileNames.Add(n);
      return s;
   }

   public void SyncInputs(bool toInternal)
   {
      if(toInternal)
      {
         savefileInput.text = appSavefileInput.text;
      }
      else
      {
         appSavefileInput.text = savefileInput.text;
      }
   }

   public void Save(SaveFile file)
   {
      if(file != null)
      {
         if(file.data != null)
         {
            // The path is built by plain concatenation, so saveFolder must end with a path
            // separator for the file to land inside it.
            string saveFile = saveFolder + file.name+".txt";
            string[] strs = file.data.SaveStringsArray();
            File.WriteAllLines(saveFile, strs);
            SyncSaveFiles();
         }
      }
   }

   public void Load(SaveFile file)
   {
      if (file != null)
      {
         string saveFile = saveFolder + file.name + ".txt";
         if (File.Exists(saveFile))
         {
            // Parsing the lines is left to the App's LoadSaveFile.
            string[] strs = File.ReadAllLines(saveFile);
            parent.LoadSaveFile(file, strs);
            SyncSaveFiles();
         }
      }
   }

   public void Delete(SaveFile file)
   {
      if(file != null)
      {
         string saveFile = saveFolder + file.name + ".txt";
         // When no file is on disk the entry stays in both lists; otherwise it is removed from
         // both so they stay aligned.
         if (File.Exists(saveFile))
         {
            File.Delete(saveFile);
            savefileNames.Remove(file.name);
            savefiles.Remove(file);
            SyncSaveFiles();
         }
      }
   }

   public void Active(bool b)
   {
      gameObject.SetActive(b);
   }

   /// <summary>
   /// Every file found has its date taken from the file's write time.
   /// </summary>
   public void FindFiles()
   {
      var info = Directory.GetFiles(saveFolder, "*.txt");
      foreach (var i in info)
      {
         string key = Path.GetFileNameWithoutExtension(i);
         int index = savefileNames.IndexOf(key);

         if (index < 0)
         {
            savefileNames.Add(key);
            savefiles.Add(new SaveFile(key, File.GetLastWriteTime(i)));
         }
         else
         {
            // A name already listed only has its date refreshed, so calling FindFiles again adds
            // no duplicates.
            savefiles[index].saveDate = File.GetLastWriteTime(i);
         }
      }
   }

   public void SyncSaveFiles()
   {
      GameObject go;
      GUIObject guiObj;

      // Boxes are reused by position and created only when there are more files than boxes; with a
      // box height of 40, three files sit at y 0, -40 and -80, and the content becomes 120 tall.
      for (int i = 0; i < savefiles.Count; i++)
      {
         //instantiate a savefile box for each save file
         if (i >= savefileBoxes.Count)
         {
            go = Instantiate(savefileBoxPrefab, contentRect);
            guiObj = go.GetComponent<GUIObject>();

            savefileBoxes.Add(guiObj);

            GUIObject copy = guiObj; // *need this so our callback has a copy
            guiObj.buttons[0].onClick.AddListener(delegate { SavefileClicked(copy); });
         }
         else
         {
            guiObj = savefileBoxes[i];
            go = guiObj.gameObject;
         }

         savefiles[i].index = i;
         savefileBoxes[i].index = i;

         go.SetActive(true);

         guiObj.texts[0].SetText(savefiles[i].name);
         guiObj.texts[1].SetText(savefiles[i].saveDate.ToString());
         // Every shown box has its highlight hidden, to match the selection being cleared below.
         guiObj.images[0].gameObject.SetActive(false);

         guiObj.rects[0].anchoredPosition = new Vector2(0, -savefileBoxHeight * i);
      }

      //modify content window size
      Vector2 v = contentRect.sizeDelta;
      v.y = savefileBoxHeight * savefiles.Count;
      contentRect.sizeDelta = v;
      contentRect.anchoredPosition = Vector2.zero;

      //remove leftover boxes
      for (int i = savefiles.Count; i < savefileBoxes.Count; i++)
      {
         // Extra boxes are hidden rather than destroyed, so they can be reused when the count
         // grows again.
         savefileBoxes[i].Active(false);
      }

      savefileSelected = null;
   }

   public void SavefileClicked(GUIObject box)
   {
      if (savefileSelected != null)
      {
         // Clicking the box that is already selected keeps it highlighted and only rewrites the
         // name inputs.
         if (savefileSelected.index != box.index)
         {
            savefileSelected.images[0].gameObject.SetActive(false);
            savefileSelected = box;
            savefileSelected.images[0].gameObject.SetActive(true);
         }
      }
      else
      {
         savefileSelected = box;
         savefileSelected.images[0].gameObject.SetActive(true);
      }

      if(savefileSelected != null)
      {
         // box.index was set by SyncSaveFiles, so it picks the matching name from the parallel
         // list.
         savefileInput.text = savefileNames[savefileSelected.index];

         if(appSavefileInput != null)
         {
            appSavefileInput.text = savefileInput.text;
         }
      }
   }
}

public class SaveFile
{
   public string name;
   public DateTime saveDate;
   public SaveData data;
   public int index;

   public SaveFile() { }
   public SaveFile(string n)
   {
      name = n;
      saveDate = System.DateTime.Now;
   }
   public SaveFile(string n, DateTime date)
   {
      name = n;
      saveDate = date;
   }
}

public class SaveData
{
   public SaveData() { }
   public virtual void LoadString(string str) { }
   public virtual void LoadStrings(List<string> list) { }

   public void LoadStrings(string[] list)
   {
      LoadStrings(list, 0);
   }

   public virtual void LoadStrings(string[] list, int startIndex) { }
   public virtual string SaveString() { return ""; }
   public virtual List<string> SaveStrings()
   {
      return null;
   }

   public virtual string[] SaveStringsArray()
   {
      return null;
   }
}
