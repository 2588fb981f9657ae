using System;

namespace LETSApp {

  public class NotificationModel {

    //通知番号
    public Int32 no;
    //　IP用重要度
    public Int32 level;
    //　表示期限
    public DateTime expiredate;
    //　内容
    public String info;
    //　URL
    public String url;

    public NotificationModel(Int32 no, Int32 level, String info, String url) {
      this.no    = no;
      this.level = level;
      this.info  = info;
      this.url   = url;
    }

    public NotificationModel(Int32 no, Int32 level, DateTime expiredate, String info, String url) {

      this.no         = no;
      this.level      = level;
      this.expiredate = expiredate;
      this.info       = info;
      this.url        = url;
    }

    /// <summary>
    /// Builds a model from the received structure and logs each field for tracing.
    /// </summary>
    public NotificationModel(SLETS_Notification retData) {

      Log.Debug("mNo:" + retData.mNo.ToString());
      Log.Debug("mLevel:" + retData.mLevel.ToString());

      this.no    = retData.mNo;
      this.level = retData.mLevel;
      // When the year, month and day do not form a valid date, the expiry is the current time;
      // TryParse sets its out value to the minimum date on failure, so it is set again.
      DateTime expiredate = DateTime.Now;
      String ymd = retData.mYear.ToString() + "/" + retData.mMonth.ToString() + "/" + retData.mDay.ToString();
      if (DateTime.TryParse(ymd, out expiredate)) {
        Log.Debug("mYMD:" + ymd + "はDateTime" + expiredate.ToShortDateString() + "に変換できました。");
      }
      else {
        Log.Debug("mYMD:" + ymd + "はDateTimeに変換できません。");
        expiredate = DateTime.Now;
      }
      this.expiredate = expiredate;
      this.info = Util.ByteToString(retData.mInfo);
      this.url  = retData.mURL;
      Log.Debug("mInfo:" + this.info);
      Log.Debug("mURL:" + this.url);
    }

    public override String ToString() {
      return info;
    }
  }
}
