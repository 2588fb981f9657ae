/*
 * Animates a stack of message windows with a 100 ms Windows Forms timer that works through a queue
 * of add and delete requests one at a time. mAddForm, mDelForm and mDelBalloon only enqueue a
 * request and start the timer, and MyClock does all moving, showing and fading. mMessageFormList
 * holds the windows already fully shown, oldest first. An add slides the shown windows up for five
 * ticks, then shows the new window and fades it in over ten ticks; a delete slides the windows
 * before the target down for five ticks, then drops the target from the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace LETSApp {

  public class MessageFormList {

    /// <summary>
    /// One request or shown window: mAdd tells an add from a delete, and mUpdateType picks the form
    /// class the animation casts to; delete requests leave it at its default.
    /// </summary>
    public struct MessageInfo {
      public bool mAdd;
      public Const.UpdateType mUpdateType;
      public Form mForm;
    };

    private Timer _timer;
    /// <summary>
    /// Set while the timer runs, so a request queued mid-animation does not reset mTimerCount.
    /// </summary>
    private bool mAddTimerOn;
    /// <summary>
    /// Counts ticks in the current phase (5 for sliding, 10 for fading) and goes back to 0 when a
    /// phase or request ends.
    /// </summary>
    private int mTimerCount;
    private bool mShowForm;

    public List<MessageInfo> mMessageFormList = new List<MessageInfo>();
    private List<MessageInfo> mAddDelFormList = new List<MessageInfo>();

    public MessageFormList() {
      _timer = new System.Windows.Forms.Timer();
      _timer.Tick += new EventHandler(MyClock);
      _timer.Interval = 100;
    }

    private void MyClock(Object sender, EventArgs e) {
      try {
        if (mShowForm) {
          if (mAddDelFormList.Count() > 0) {
            // Count 0 gives 0.1 and count 9 gives 1.0, so the window is fully opaque on the tenth
            // tick, when it joins the shown list.
            double mOpacity = 1.0d * (mTimerCount + 1) / 10;
            MessageInfo mInfo = mAddDelFormList[0];
            if (mInfo.mUpdateType == Const.UpdateType.Info ||
                mInfo.mUpdateType == Const.UpdateType.Balloon) {
              (mInfo.mForm as MessageForm).mSetOpacity(mOpacity);
            }
            else {
              (mInfo.mForm as UpdateForm).mSetOpacity(mOpacity);
            }
            mTimerCount++;

            if (mTimerCount >= 10) {
              mMessageFormList.Add(mInfo);
              mAddDelFormList.RemoveAt(0);
              mTimerCount = 0;

              mShowForm = false;
            }
          }
          else {
            mShowForm = false;
          }
        }
        else {
          if (mAddDelFormList.Count() > 0) {
            bool mDelFlag = false;
            if (mAddDelFormList[0].mAdd) {
              if (mMessageFormList.Count() > 0) {
                foreach (MessageInfo mInfo in mMessageFormList) {
                  if (mInfo.mUpdateType == Const.UpdateType.Info ||
                      mInfo.mUpdateType == Const.UpdateType.Balloon) {
                    (mInfo.mForm as MessageForm).mMoveForm(0, -Const.MESSAGE_WINDOW_MOVEVERT);
                  }
                  else {
                    (mInfo.mForm as UpdateForm).mMoveForm(0, -Const.MESSAGE_WINDOW_MOVEVERT);
                  }
                }
                mTimerCount++;
                // After five tick counts the shown windows have moved up five steps, and the new
                // window is shown later in this same tick.
                if (mTimerCount >= 5) {
                  mShowForm = true;
                }
              }
              else {
                // With nothing on screen there is nothing to slide, so the window is shown at
                // once.
                mShowForm = true;
              }
            }
            else {
              if (mMessageFormList.Count() > 0) {
                foreach (MessageInfo mInfo in mMessageFormList) {
                  // Only the windows listed before the target slide down to fill its place; later
                  // ones stay put.
                  if (mInfo.mForm == mAddDelFormList[0].mForm) {
                    break;
                  }
                  if (mInfo.mUpdateType == Const.UpdateType.Info ||
                      mInfo.mUpdateType == Const.UpdateType.Balloon) {
                    (mInfo.mForm as MessageForm).mMoveForm(0, Const.MESSAGE_WINDOW_MOVEVERT);
                  }
                  else {
                    (mInfo.mForm as UpdateForm).mMoveForm(0, Const.MESSAGE_WINDOW_MOVEVERT);
                  }
                }
              }
              mTimerCount++;
              if (mTimerCount >= 5) {
                mDelFlag = true;
              }
            }

            if (mShowForm) {
              MessageInfo mInfo = mAddDelFormList[0];
              if (mInfo.mUpdateType != Const.UpdateType.Balloon) {
                mInfo.mForm.Show();
              }
              else {
                // A balloon is not shown as a window: its text goes to the owner, which is cast to
                // HideForm, and the fade phase still runs on the MessageForm.
                string mMsg = ((MessageForm)mInfo.mForm).TargetNotification.info;
                ((HideForm)mInfo.mForm.Owner).mSetBalloon(mMsg);
              }
              mTimerCount = 0;
            }

            if (mDelFlag) {
              foreach (MessageInfo mInfo in mMessageFormList) {
                if (mInfo.mForm == mAddDelFormList[0].mForm) {
                  mMessageFormList.Remove(mInfo);
                  break;
                }
              }
              mAddDelFormList.RemoveAt(0);
              mTimerCount = 0;
            }
          }
        }
        // Once the queue is empty the timer stops, and the next enqueue restarts it with a fresh
        // count.
        if (mAddDelFormList.Count() == 0) {
          _timer.Enabled = false;
          mAddTimerOn    = false;
          mShowForm      = false;
        }
      }
      catch (System.Exception) {
        // 失敗した要求は取り除き、次の要求に進む（残すと毎回同じ処理で失敗し続ける）
        if (mAddDelFormList.Count() > 0) {
          mAddDelFormList.RemoveAt(0);
        }
        mTimerCount = 0;
        mShowForm   = false;
      }
    }

    public void mAddForm(Form inForm, Const.UpdateType inType) {
      MessageInfo mInfo = new MessageInfo();
      mInfo.mAdd        = true;
      mInfo.mForm       = inForm;
      mInfo.mUpdateType = inType;

      mAddDelFormList.Add(mInfo);
      if (!mAddTimerOn) {
        _timer.Enabled = true;
        mTimerCount    = 0;
        mAddTimerOn    = true;
      }
    }

    public void mDelForm(Form inForm) {
      MessageInfo mInfo = new MessageInfo();
      mInfo.mAdd = false;
      mInfo.mForm = inForm;

      mAddDelFormList.Add(mInfo);
      if (!mAddTimerOn) {
        _timer.Enabled = true;
        mTimerCount = 0;
        mAddTimerOn = true;
      }
    }

    /// <summary>
    /// Queues removal of the first balloon in the shown list; if none is shown, nothing is queued.
    /// </summary>
    public void mDelBalloon() {
      MessageForm ballonForm = null;
      foreach (MessageInfo mInfo in mMessageFormList) {
        if (mInfo.mUpdateType == Const.UpdateType.Balloon) {
          ballonForm = mInfo.mForm as MessageForm;
          break;
        }
      }
      if (ballonForm != null) {
        MessageInfo mInfo = new MessageInfo();
        mInfo.mAdd    = false;
        mInfo.mForm   = ballonForm;
        mAddDelFormList.Add(mInfo);

        if (!mAddTimerOn) {
          _timer.Enabled = true;
          mTimerCount = 0;
          mAddTimerOn = true;
        }
      }
    }
  }
}
