/*
 * Edits one search filter in the UI: the box holds a SearchFilter, updates its command, operator,
 * and/or flag and not flag from button presses, and hands command, operator and delete clicks to
 * the DBManager. Before a search, Check validates the text fields and copies the parsed values
 * into the filter, showing a warning when input is refused. SearchFilter also converts itself to
 * and from an underscore-separated string and maps its enum values to display labels. StartCall
 * must run before Cleanup or the toggles, since it creates the filter and captures the button
 * colours.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using UnityEngine.Events;

public class SearchFilterBox : MonoBehaviour
{
   DBManager manager;
   public RectTransform mainRect;
   public GUIObject andButton, orButton, notButton, deleteButton;

   public GUIObject mainCommandButton;
   public GUIObject operatorButton;

   public GameObject singleInputParent;
   public GameObject dualInputParent;
   public TMP_InputField singleInput;
   public TMP_InputField dualInputLeft;
   public TMP_InputField dualInputRight;
   public TextMeshProUGUI warningText;

   [HideInInspector]
   public SearchFilter filter;
   [HideInInspector]
   public int index;

   /// <summary>
   /// Highlight colours captured from the buttons as they are set up in the scene; white marks an
   /// unselected toggle.
   /// </summary>
   Color andColor, orColor, notColor;

   const string emptyMessage = "Input cannot be empty.";
   const string negativeMessage = "Input cannot be negative.";
   const string rangeMessage = "Invalid range";

   /// <summary>
   /// Listeners are added and never removed, so each call adds another set of handlers.
   /// </summary>
   public void StartCall(DBManager dbm)
   {
      manager = dbm;

      mainCommandButton.buttons[0].onClick.AddListener(delegate { CommandClicked(); });
      operatorButton.buttons[0].onClick.AddListener(delegate{ OperatorClicked(); });

      andButton.buttons[0].onClick.AddListener(delegate { AndClicked(); });
      orButton.buttons[0].onClick.AddListener(delegate { OrClicked(); });
      notButton.buttons[0].onClick.AddListener(delegate { NotClicked(); });
      deleteButton.buttons[0].onClick.AddListener(delegate { DeleteClicked(); });

      filter = new SearchFilter();
      andColor = andButton.images[0].color;
      orColor = orButton.images[0].color;
      notColor = notButton.images[0].color;

      warningText.SetText("");
   }

   /// <summary>
   /// Resets to a fresh filter and returns the controls to command 0, operator 0, and selected and
   /// not cleared; the filter is replaced first so the setters write into the new one.
   /// </summary>
   public void Cleanup()
   {
      filter = new SearchFilter();

      SetCommand(0);
      SetOperator(0);
      AndClicked();
      NotClicked(false);

      warningText.SetText("");
   }

   /// <summary>
   /// Returns true only when the inputs are usable, filling filter.useNumber and either the numbers
   /// or the input. On false the warning text says why, while the wildcard count and the
   /// upper-cased text have already been written.
   /// </summary>
   public bool Check()
   {
      string input = singleInput.text.ToUpper();
      filter.wildcards = 0;

      // For anagram commands each '?' or '*' counts as a wildcard and the rest is kept, so "AB?C*"
      // gives wildcards 2 and inputWithoutWildcards "ABC".
      if(filter.command == SearchFilterCommand.Anagram || filter.command == SearchFilterCommand.Subanagram)
      {
         string newInput = "";
         for (int i = 0; i < input.Length; ++i)
         {
            if(input[i] == '?' || input[i] == '*')
            {
               filter.wildcards++;
            }
            else
            {
               newInput += input[i].ToString();
            }
         }

         filter.inputWithoutWildcards = newInput;
      }

      // The upper-cased text goes back into the field with its wildcards still in it.
      singleInput.text = input;

      warningText.SetText("");

      // Range can only be reached by number commands, since SetCommand forces Equal for text ones.
      if (filter.opcode == SearchFilterOperator.Range)
      {
         if(dualInputLeft.text.Length <= 0 || dualInputRight.text.Length <= 0)
         {
            warningText.SetText(emptyMessage);
            return false;
         }

         // Integer content type blocks letters, but a lone "-" or an over-large number is no
         // number, so it is refused.
         if (!int.TryParse(dualInputLeft.text, out int left) || !int.TryParse(dualInputRight.text, out int right))
         {
            warningText.SetText(rangeMessage);
            return false;
         }

         if (left < 0 || right < 0)
         {
            warningText.SetText(negativeMessage);
            return false;
         }

         // A reversed range is swapped and written back, so 9 and 3 become 3 and 9 and firstNumber
         // is never above secondNumber.
         if(left > right)
         {
            int swap = left;
            left = right;
            right = swap;

            dualInputRight.text = right.ToString();
            dualInputLeft.text = left.ToString();
         }

         filter.useNumber = true;
         filter.firstNumber = left;
         filter.secondNumber = right;

         return true;
      }
      else //everything else
      {
         if(singleInput.text.Length <= 0)
         {
            warningText.SetText(emptyMessage);
            return false;
         }

         // The content type set by SetCommand decides this branch; number commands parse one
         // non-negative integer into firstNumber.
         if(singleInput.contentType == TMP_InputField.ContentType.IntegerNumber)
         {
            // Letters kept from a text command, a lone "-" or an over-large number are refused.
            if (!int.TryParse(singleInput.text, out int num))
            {
               warningText.SetText(rangeMessage);
               return false;
            }

            if (num < 0)
            {
               warningText.SetText(negativeMessage);
               return false;
            }

            filter.firstNumber = num;
            filter.useNumber = true;
            return true;
         }
         else //alphabet
         {
            // The result of Utility.Alphagram replaces both the field text and filter.input, while
            // inputWithoutWildcards was taken earlier from the upper-cased text.
            if(filter.command == SearchFilterCommand.Anagram ||
               filter.command == SearchFilterCommand.Subanagram)
            {
               singleInput.text = Utility.Alphagram(singleInput.text);
            }

            filter.useNumber = false;
            filter.input = singleInput.text;

            return true;
         }
      }
   }

   public void CommandClicked()
   {
      manager.SelectSearchCommand(this);
   }

   public void SetCommand(int commandCode)
   {
      SetCommand((SearchFilterCommand)commandCode);
   }

   /// <summary>
   /// The label comes from SearchFilterCommandString, and the content type set here is what Check
   /// later uses to choose between number and text parsing.
   /// </summary>
   public void SetCommand(SearchFilterCommand commandCode)
   {
      string str = SearchFilter.SearchFilterCommandString(commandCode);

      mainCommandButton.texts[0].SetText(str);
      filter.command = commandCode;

      // Commands from Length (11) on take numbers and may use any operator; the rest are text with
      // Equal only.
      if (commandCode >= SearchFilterCommand.Length)
      {
         singleInput.contentType = TMP_InputField.ContentType.IntegerNumber;
         operatorButton.Active(true);
      }
      else
      {
         singleInput.contentType = TMP_InputField.ContentType.Standard;
         SetOperator(SearchFilterOperator.Equal);
         operatorButton.Active(false);
      }
   }

   public void OperatorClicked()
   {
      manager.SelectSearchOperator(this);
   }

   public void SetOperator(int opcode)
   {
      SetOperator((SearchFilterOperator)opcode);
   }

   public void SetOperator(SearchFilterOperator opcode)
   {
      string str = SearchFilter.SearchFilterOperatorString(opcode);

      operatorButton.texts[0].SetText(str);
      filter.opcode = opcode;

      // Only Range maps to a label starting with '-', so this shows the two range fields for Range
      // and the single field for every other operator.
      if (str[0] == '-')
      {
         dualInputParent.SetActive(true);
         singleInputParent.SetActive(false);
      }
      else
      {
         
         dualInputParent.SetActive(false);
         singleInputParent.SetActive(true);
      }
   }

   public void AndClicked()
   {
      filter.and = true;
      andButton.images[0].color = andColor;
      orButton.images[0].color = Color.white;
   }

   public void OrClicked()
   {
      filter.and = false;
      andButton.images[0].color = Color.white;
      orButton.images[0].color = orColor;
   }

   /// <summary>
   /// The colour is chosen from the old value before flipping it: when not is off it turns on and
   /// the button takes notColor.
   /// </summary>
   public void NotClicked()
   {
      if(!filter.not)
      {
         notButton.images[0].color = notColor;
      }
      else
      {
         notButton.images[0].color = Color.white;
      }

      filter.not = !filter.not;
   }

   public void NotClicked(bool b)
   {
      filter.not = b;

      if(b)
      {
         notButton.images[0].color = notColor;
      }
      else
      {
         notButton.images[0].color = Color.white;
      }
   }

   /// <summary>
   /// Removal is left to the manager, which receives this box.
   /// </summary>
   public void DeleteClicked()
   {
      manager.DeleteSearchFilter(this);
   }
}

/// <summary>
/// Holds a list of filters and a list of valid lengths, both empty on creation.
/// </summary>
public class SearchFilterGroup
{
   public List<SearchFilter> filters;
   public List<int> validLengths;

   public SearchFilterGroup()
   {
      filters = new List<SearchFilter>();
      validLengths = new List<int>();
   }
}

/// <summary>
/// Plain data for one filter: command and operator, the not and and flags, and text or numbers.
/// wildcards and inputWithoutWildcards are set by Check, while patternMatch, minLength and
/// maxLength are not touched by this class.
/// </summary>
public class SearchFilter
{
   public SearchFilterCommand command;
   public SearchFilterOperator opcode;

   public bool not, and;
   public int wildcards;
   public bool useNumber;

   public string input;
   public string inputWithoutWildcards;

   public int firstNumber;
   public int secondNumber;

   public List<string> patternMatch;

   public int minLength;
   public int maxLength;

   /// <summary>
   /// A new filter is Anagram with Equal, and its bools and numbers start at false and zero.
   /// </summary>
   public SearchFilter()
   {
      command = SearchFilterCommand.Anagram;
      opcode = SearchFilterOperator.Equal;
   }

   public SearchFilter(string str)
   {
      LoadString(str);
   }

   /// <summary>
   /// Copies only the saved fields and derives useNumber from the command; wildcards,
   /// inputWithoutWildcards, patternMatch and the lengths stay at their defaults.
   /// </summary>
   public SearchFilter(SearchFilter filter)
   {
      command = filter.command;
      opcode = filter.opcode;
      not = filter.not;
      and = filter.and;
      input = filter.input;
      firstNumber = filter.firstNumber;
      secondNumber = filter.secondNumber;

      if (command >= SearchFilterCommand.Length)
      {
         useNumber = true;
      }
      else
      {
         useNumber = false;
      }
   }

   /// <summary>
   /// Joins seven fields with '_' in the order LoadString reads them, so command 0, opcode 3, not
   /// false, and true, input "AEST", 0 and 0 give "0_3_False_True_AEST_0_0"; a null input becomes
   /// an empty field.
   /// </summary>
   public string SaveString()
   {
      char deli = '_';

      return ((int)command).ToString() + deli +
             ((int)opcode).ToString() + deli +
             not.ToString() + deli +
             and.ToString() + deli +
             input + deli +
             firstNumber.ToString() + deli +
             secondNumber.ToString();
   }

   /// <summary>
   /// Reads the seven fields by position; useNumber is not stored and is derived from the command,
   /// as in the copy constructor.
   /// </summary>
   public void LoadString(string str)
   {
      int i = 0;
      string[] strs = str.Split('_');

      command = (SearchFilterCommand)int.Parse(strs[i]);
      ++i;

      opcode = (SearchFilterOperator)int.Parse(strs[i]);
      ++i;

      not = bool.Parse(strs[i]);
      ++i;

      and = bool.Parse(strs[i]);
      ++i;

      input = strs[i];
      ++i;

      firstNumber = int.Parse(strs[i]);
      ++i;

      secondNumber = int.Parse(strs[i]);
      ++i;

      if (command >= SearchFilterCommand.Length)
      {
         useNumber = true;
      }
      else
      {
         useNumber = false;
      }
   }

   /// <summary>
   /// Builds labels for command values 0 to 23 by casting each integer, so the array index equals
   /// the enum value; a value with no case gives "".
   /// </summary>
   public static string[] GetSearchFilterCommands()
   {
      int length = 24;
      string[] arr = new string[length];

      for (int i = 0; i < length; i++)
      {
         arr[i] = SearchFilterCommandString((SearchFilterCommand)i);
      }

      return arr;
   }

   /// <summary>
   /// Does the same for operator values 0 to 5.
   /// </summary>
   public static string[] GetSearchFilterOperators()
   {
      int length = 6;
      string[] arr = new string[length];

      for (int i = 0; i < length; i++)
      {
         arr[i] = SearchFilterOperatorString((SearchFilterOperator)i);
      }

      return arr;
   }

   public static string SearchFilterCommandString(SearchFilterCommand comm)
   {
      switch (comm)
      {
         case SearchFilterCommand.Anagram:
            return "Anagram";
         case SearchFilterCommand.Subanagram:
            return "Subanagram";
         case SearchFilterCommand.Pattern:
            return "Pattern";
         case SearchFilterCommand.Contains:
            return "Contains Letters";
         case SearchFilterCommand.Length:
            return "Length";
         case SearchFilterCommand.Value:
            return "Point Value";
         case SearchFilterCommand.NumAnagrams:
            return "Number Anagrams";
         case SearchFilterCommand.Vowels:
            return "Vowels";
         case SearchFilterCommand.Consonants:
            return "Consonants";
         case SearchFilterCommand.LightConsonants:
            return "Light Consonants";
         case SearchFilterCommand.HeavyConsonants:
            return "Heavy Consonants";
         case SearchFilterCommand.Order:
            return "Order";
         case SearchFilterCommand.FrontHook:
            return "Front Hooks";
         case SearchFilterCommand.BackHook:
            return "Back Hooks";
         case SearchFilterCommand.FrontInner:
            return "Remove Front";
         case SearchFilterCommand.BackInner:
            return "Remove Back";

         case SearchFilterCommand.Seen:
            return "Number Quizzed";
         case SearchFilterCommand.Right:
            return "Number Correct";
         case SearchFilterCommand.Wrong:
            return "Number Wrong";
         case SearchFilterCommand.Score:
            return "Score";
         case SearchFilterCommand.Rank:
            return "Rank";
         case SearchFilterCommand.Last:
            return "Timestamp Contains";

         case SearchFilterCommand.Definition:
            return "Definition Contains";
         case SearchFilterCommand.Tag:
            return "Tag Contains";
         default:
            return "";
      }
   }

   /// <summary>
   /// Range gives "-", which SetOperator checks to show the dual inputs; an unmatched value gives
   /// "".
   /// </summary>
   public static string SearchFilterOperatorString(SearchFilterOperator op)
   {
      switch (op)
      {
         case SearchFilterOperator.Less:
            return "<";
         case SearchFilterOperator.LessEqual:
            return "<=";
         case SearchFilterOperator.MoreEqual:
            return ">=";
         case SearchFilterOperator.Equal:
            return "=";
         case SearchFilterOperator.Range:
            return "-";
         case SearchFilterOperator.More:
            return ">";
         default:
            return "";
      }
   }
}
