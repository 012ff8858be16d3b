/*
 * Drives one result box in a result slip: it shows either a W/D/L letter or a left/right icon, can
 * swap its result display for a delete icon, and reports clicks to the owning ResultSlip.
 * StartCall wires the click once and resets the box to letter mode with a win. winStatus holds 1
 * for win, 0 for draw and -1 for loss, and Win, Draw and Loss each set it together with the
 * background colour and letter.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;

public class ResultBannerBox : MonoBehaviour
{
   ResultSlip parent;

   public RectTransform mainRect;
   public GameObject resultParent;
   public RectTransform metricRect, resultRect, extraRect;
   public TMP_InputField metricInput, extraInput;
   public TextMeshProUGUI resultText;
   public Image resultIcon, resultBG, deleteIcon;
   public Button button;

   Sprite leftSprite, rightSprite;
   Color leftColor, rightColor;

   [HideInInspector]
   public bool wldMode, deletionActive, usingLeft;
   [HideInInspector]
   public int winStatus, boxIndex;

   /// <summary>
   /// The listener is added only while parent is still null, so calling StartCall again to reuse
   /// the box resets it without stacking a second click handler.
   /// </summary>
   public void StartCall(ResultSlip rs)
   {
      if (parent == null)
      {
         parent = rs;

         button.onClick.AddListener(delegate { parent.ButtonClicked(this); });
      }

      ClearFields();
      ToggleWLD(true);
      Win();
   }

   public void ClearFields()
   {
      metricInput.text = "";
      extraInput.text = "";
   }

   public void ToggleWLD()
   {
      ToggleWLD(!wldMode);
   }

   /// <summary>
   /// Entering letter mode always resets the result to a win, and leaving it shows the icon on the
   /// left side, so the previous status is not kept across a mode switch.
   /// </summary>
   public void ToggleWLD(bool b)
   {
      wldMode = b;
      resultText.gameObject.SetActive(wldMode);
      resultIcon.gameObject.SetActive(!wldMode);
      if(b)
      {
         Win();
      }
      else
      {
         ToggleIcon(true);
      }
   }

   public void ToggleDeletion()
   {
      ToggleDeletion(!deletionActive);
   }

   public void ToggleDeletion(bool b)
   {
      deletionActive = b;
      resultParent.SetActive(!b);
      deleteIcon.gameObject.SetActive(b);
   }

   public void ToggleIcon()
   {
      ToggleIcon(!usingLeft);
   }

   /// <summary>
   /// SetLeftRight must run first; until then the sprites are null and the colours are
   /// default(Color), all zero.
   /// </summary>
   public void ToggleIcon(bool b)
   {
      usingLeft = b;

      if(usingLeft)
      {
         resultIcon.sprite = leftSprite;
         resultBG.color = leftColor;
      }
      else
      {
         resultIcon.sprite = rightSprite;
         resultBG.color = rightColor;
      }
   }

   /// <summary>
   /// Cycles win, draw, loss, win; any value other than 1 or 0 goes to win.
   /// </summary>
   public void ToggleWinStatus()
   {
      if(winStatus == 1) //win to draw
      {
         Draw();
      }
      else if(winStatus == 0) //draw to loss
      {
         Loss();
      }
      else //(loss) to win
      {
         Win();
      }
   }

   public void SetStatus(int status)
   {
      winStatus = status;
      SyncStatus();
   }

   public void SyncStatus()
   {
      if (winStatus == 1) //win
      {
         Win();
      }
      else if (winStatus == 0) //draw 
      {
         Draw();
      }
      else //(loss)
      {
         Loss();
      }
   }

   public void Win()
   {
      winStatus = 1;
      resultBG.color = ResultSlip.WIN_COLOR;
      resultText.SetText("W");
   }

   public void Loss()
   {
      winStatus = -1;
      resultBG.color = ResultSlip.LOSS_COLOR;
      resultText.SetText("L");
   }

   public void Draw()
   {
      winStatus = 0;
      resultBG.color = ResultSlip.DRAW_COLOR;
      resultText.SetText("D");
   }

   public void SetLeftRight(Sprite leftSpr, Sprite rightSpr, Color leftCol, Color rightCol)
   {
      leftSprite = leftSpr;
      rightSprite = rightSpr;
      leftColor = leftCol;
      rightColor = rightCol;
   }
}
