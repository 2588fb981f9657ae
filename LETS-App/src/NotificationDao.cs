/*
 * Keeps notifications in the SQLite table Notification, and the highest notification number in
 * NotificationMaxNo, using a new SQLiteDBHelper in each method. Every public method does nothing,
 * or returns an empty list or 0, unless the instance was built with isAdministrator true. Select
 * purges expired rows before reading. Insert replaces rows with the same number and raises the
 * stored maximum, and SelectMaxNo creates the maximum row with 0 when it is missing.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace LETSApp {

  public class NotificationDao {

    private bool mIsAdministrator;
    public NotificationDao(bool isAdministrator) {
      mIsAdministrator = isAdministrator;
    }

    /// <summary>
    /// 通知情報を取得する。
    /// </summary>
    public List<NotificationModel> Select() {

      if (!mIsAdministrator) {
        return new List<NotificationModel>();
      }

      // Purging first keeps rows that expired before today out of the result.
      expiredateDelete();

      SQLiteDBHelper helper = new SQLiteDBHelper();
      List<NotificationModel> notificationList = new List<NotificationModel>();
      string sql =
        "select no, level, expiredate, info, url " +
        "from Notification " +
        "order by no";
      using (SQLiteDataReader reader = helper.ExecuteReader(sql)) {

        while (reader.Read()) {
          Int32 no = Convert.ToInt32(reader["no"].ToString());
          Int32 level = Convert.ToInt32(reader["level"].ToString());
          String expiredate  = reader["expiredate"].ToString();
          String info = reader["info"].ToString();
          String url = reader["url"].ToString();

          notificationList.Add(new NotificationModel(no, level, info, url));
        }
      }
      return notificationList;
    }

    /// <summary>
    /// 通知情報を削除する。
    /// </summary>
    private void expiredateDelete() {

      SQLiteDBHelper helper = new SQLiteDBHelper();
      string sql =
        "delete from Notification where expiredate < @date";
      // Both sides use the yyyy-MM-dd HH:mm:ss layout that Insert writes, so a row expiring at any
      // time today is not less than this value and is kept.
      SQLiteParameter[] args =  {
        new SQLiteParameter("@date", DateTime.Now.ToString("yyyy-MM-dd 00:00:00"))
      };
      helper.ExecuteNonQuery(sql, args);
    }

    /// <summary>
    /// 通知情報を追加する。
    /// </summary>
    public void Insert(List<NotificationModel> modelList) {

      if (!mIsAdministrator) {
        return;
      }

      // Deleting rows with the same numbers first makes the insert replace them instead of adding
      // a second row with that number.
      Delete(modelList);

      // Largest number in this batch; an empty batch passes 0 on.
      Int32 newMaxNo = 0;
      SQLiteDBHelper helper = new SQLiteDBHelper();
      string sql =
        "insert into Notification (no, level, expiredate, info, url) " +
        "values(@no, @level, @expiredate, @info, @url)";
      foreach (NotificationModel model in modelList) {

        if (newMaxNo < model.no) {
          newMaxNo = model.no;
        }

        SQLiteParameter[] args =  {
          new SQLiteParameter("@no", model.no.ToString()),
          new SQLiteParameter("@level", model.level.ToString()),
          new SQLiteParameter("@expiredate", model.expiredate.ToString("yyyy-MM-dd HH:mm:ss")),
          new SQLiteParameter("@info", model.info.ToString()),
          new SQLiteParameter("@url", model.url.ToString())
        };
        helper.ExecuteNonQuery(sql, args);
      }
      // Example: a stored maximum of 7 and batch numbers 3 and 9 give 9, which replaces 7; numbers
      // 2 and 5 give 5, and 7 stays because the update only raises the value.
      UpdateMaxNo(newMaxNo);
    }

    /// <summary>
    /// 通知情報を削除する。
    /// </summary>
    private void Delete(List<NotificationModel> modelList) {

      if (!mIsAdministrator) {
        return;
      }

      SQLiteDBHelper helper = new SQLiteDBHelper();
      string sql =
        "delete from Notification where no = @no";
      foreach (NotificationModel model in modelList) {

        SQLiteParameter[] args =  {
          new SQLiteParameter("@no", model.no.ToString())
        };
        helper.ExecuteNonQuery(sql, args);
      }
    }

    /// <summary>
    /// 通知情報を削除する。
    /// </summary>
    public void Delete(NotificationModel model) {

      if (!mIsAdministrator) {
        return;
      }

      SQLiteDBHelper helper = new SQLiteDBHelper();
      string sql =
        "delete from Notification where no = @no";
      SQLiteParameter[] args =  {
        new SQLiteParameter("@no", model.no.ToString())
      };
      helper.ExecuteNonQuery(sql, args);
    }

    /// <summary>
    /// 通知No（最大値）を取得する。
    /// </summary>
    public Int32 SelectMaxNo() {

      if (!mIsAdministrator) {
        return 0;
      }

      SQLiteDBHelper helper = new SQLiteDBHelper();
      string sql =
        "select no from NotificationMaxNo";
      // -1 marks an empty table; with several rows, the last one read wins.
      Int32 no = -1;
      using (SQLiteDataReader reader = helper.ExecuteReader(sql)) {
        while (reader.Read()) {
          no = Convert.ToInt32(reader["no"].ToString());
        }
      }
      if (no == -1) {
        // UpdateMaxNo only changes an existing row, so it has no effect until this row exists.
        InsertMaxNo(0);
        no = 0;
      }
      return no;
    }

    /// <summary>
    /// 通知No（最大値）を追加する。
    /// </summary>
    private void InsertMaxNo(Int32 no) {

      SQLiteDBHelper helper = new SQLiteDBHelper();
      string sql =
        "insert into NotificationMaxNo (no) values (@no)";
      SQLiteParameter[] args =  {
        new SQLiteParameter("@no", no.ToString())
      };
      helper.ExecuteNonQuery(sql, args);
    }

    /// <summary>
    /// 通知No（最大値）を更新する。
    /// </summary>
    private void UpdateMaxNo(Int32 no) {

      SQLiteDBHelper helper = new SQLiteDBHelper();
      string sql =
        "update NotificationMaxNo set no = @no where no < @no";
      SQLiteParameter[] args =  {
        new SQLiteParameter("@no", no.ToString())
      };
      helper.ExecuteNonQuery(sql, args);
    }
  }
}
