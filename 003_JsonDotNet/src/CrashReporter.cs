/*
 * Builds and sends a bug-report email with a screenshot and a player comment, and forwards logged
 * exceptions to the player's in-app log while enabled. SendManualLog starts the chain:
 * TestScreenShot writes a JPG, SendEmail builds the message and opens a popup, and the popup's
 * callback runs AddPlayerCommentLogic, which attaches the file and sends over SMTP. The pending
 * message is held in _sendMail between these steps.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Mail;
using UnityEngine;

public class CrashReporter : MonoBehaviour {
  /// <summary>
  /// Message in flight between SendEmail and the send; reset to null on enable and after a
  /// successful send.
  /// </summary>
  private MailMessage _sendMail;

  private void OnEnable() {
    // The threaded log event can fire from any thread, so HandleException may run off the main
    // thread; OnDisable removes the same handler.
    Application.logMessageReceivedThreaded += HandleException;
    _sendMail = null;
  }

  private void OnDisable() {
    Application.logMessageReceivedThreaded -= HandleException;
  }

  public void SendManualLog() {
    StartCoroutine(TestScreenShot());
  }

  private void HandleException(string condition, string stackTrace, LogType type) {
    // Only LogType.Exception entries are forwarded; errors, warnings and plain logs are ignored.
    if (type == LogType.Exception) {
      PlayerData.Instance.AddInnerApplicationLog(condition, stackTrace, type, true);
    }
  }

  private void SendEmail() {
    _sendMail = CreateMail();
    SendEmailPopup popup = UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.SendEmailPopup) as SendEmailPopup;
    popup.Setup(_sendMail.Subject, _sendMail.Body, _sendMail.To[0].Address, AddPlayerComment);
  }

  private void AddPlayerComment(string comment) {
    StartCoroutine("AddPlayerCommentLogic", comment);
  }

  private IEnumerator AddPlayerCommentLogic(string comment) {
    MailSendProgressPopup popup = UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.MailSendProgressPopup) as MailSendProgressPopup;

    BugReportResultPopup bugSendMessagePopup = UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.BugReportResultPopup) as BugReportResultPopup;
    bugSendMessagePopup.ShowMessageText("Sending");

    // The player's comment is appended after the "Bug Report:" heading that CreateMail ends with.
    _sendMail.Body += comment;
    AttachFileToMail(_sendMail);

    // Three frames pass before the blocking SMTP send, so the popups shown above get frames to
    // draw first.
    yield return new WaitForEndOfFrame();
    yield return new WaitForEndOfFrame();
    yield return new WaitForEndOfFrame();

    try {
      CreateSMTPAndSend();
      ServerApi.SendProgressBugToServer(null, false, comment);

      popup.Show(4);
      bugSendMessagePopup.Hidden(4);
    } catch (Exception e) {
      // On failure the attachment and message are disposed, closing the screenshot file, and the
      // exception message replaces the "Sending" text.
      _sendMail.Attachments[0].Dispose();
      _sendMail.Dispose();
      popup.Close();

      bugSendMessagePopup.ShowMessageText(e.Message);
      bugSendMessagePopup.Hidden(3);
    }
  }

  private void AttachFileToMail(MailMessage mail) {
    // Same path that TestScreenShot writes.
    Attachment att = new Attachment(Application.persistentDataPath + "/SavedScreen.jpg");
    mail.Attachments.Add(att);
  }

  private void CreateSMTPAndSend() {
    SmtpClient smtpServer = new SmtpClient("smtp.gmail.com", 587);
    smtpServer.EnableSsl = true;
    smtpServer.DeliveryMethod = SmtpDeliveryMethod.Network;
    smtpServer.UseDefaultCredentials = false;
    smtpServer.Credentials = new System.Net.NetworkCredential("bugreporter@mail.example", "SMTP_PASSWORD") as System.Net.ICredentialsByHost;

    smtpServer.Send(_sendMail);
    _sendMail = null;
  }

  private MailMessage CreateMail() {
    MailMessage mail = new MailMessage();
    mail.From = new System.Net.Mail.MailAddress("bugreporter@mail.example");
    mail.To.Add("bugs@mail.example");
    mail.Subject = "Keep Craft Bug Report";
    mail.Body = "User ID       " + PlayerData.Instance.LocalUserID + "\n";
    mail.Body += "Device Model      " + SystemInfo.deviceModel + "\n";
    mail.Body += "OS Version        " + SystemInfo.operatingSystem + "\n";
    mail.Body += "Thank you for your bug report. Please describe your issue in as much detail as possible and attach any necessary screenshots.  \n";
    mail.Body += "Bug Report:\n";

    return mail;
  }

  private IEnumerator TestScreenShot() {
    // ReadPixels must run after the frame is rendered, hence the wait for end of frame.
    yield return new WaitForEndOfFrame();

    Texture2D tex = new Texture2D(Screen.width, Screen.height);
    tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
    tex.Apply();

    byte[] bytes = tex.EncodeToJPG();
    string path = Application.persistentDataPath + "/" + "SavedScreen.jpg";
    File.WriteAllBytes(path, bytes);

    SendEmail();
  }
}
