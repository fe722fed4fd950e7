/*
 * Composes a friend mail or a present message to one user and posts it to the server. OnInit reads
 * the recipient id and the message kind from nextParam, fills the recipient label and, for
 * presents, a default body. OnUpdate keeps the scroll area sized to the edit text. SendButtonTouch
 * reads the typed text and starts the request that matches the kind, and both success and failure
 * return to the previous scene.
 */
namespace GameScene
{
  using WelteNix;
  using User;

  public class SceneFriendMakeMail : Scene
  {
    private int m_toUserId = 0;
    private string m_toUserName = null;
    private string m_message = null;

    private MsgType m_msgType;
    private GmObjEditText m_EditText;

    public SceneFriendMakeMail(string name, int groupID) : base(name, groupID)
    {
    }

    public override void OnInit()
    {
      base.OnInit();
      this.setVisiblePrevButton(true);
      // FriendMail is the default, and nextParam[1] overrides it only when it holds a MsgType.
      m_msgType = MsgType.FriendMail;
      if (nextParam[1] is MsgType) {
        m_msgType = (MsgType)nextParam[1];
      }
      if (m_msgType == MsgType.Present) {
        GmObjSprite send = layout.FindObject("send") as GmObjSprite;
        GmObjSprite presentsend = layout.FindObject("presentsend") as GmObjSprite;
        send.visible = false;
        presentsend.visible = true;
      }

      if (nextParam[0] is int)
      {
        m_toUserId = (int)nextParam[0];
        m_toUserName = GameDocument.Doc.Friend_GetUserName(m_toUserId);
        // m_EditText is looked up only when a recipient id was passed, so without one OnUpdate
        // skips its scroll sizing.
        m_EditText = layout.FindObject("editName") as GmObjEditText;
        GmObjEditText toUserText = layout.FindObject("toUserName") as GmObjEditText;
        if (m_msgType == MsgType.Present && m_EditText != null) {
          m_EditText.SetText(m_toUserName + "さんへプレゼントです！");
        }
        if (toUserText != null) {
          string toUser = m_toUserName + "さんへ";
          toUserText.SetText(toUser);
        }
      }
      m_message = null;
    }

    public override void OnUpdate()
    {
      base.OnUpdate();
      if (m_EditText != null) {
        GmObjLayoutScroll mailRect = layout.FindObject("MailRect") as GmObjLayoutScroll;
        float textHeight = m_EditText.sizeHeight;
        // scrollMaxY ends up equal to the text height: with text 800 and rect 500, scrollDown is
        // 300 and the max is 500 + 300 = 800.
        var scrollDown = textHeight - mailRect.sizeHeight;
        var rectSizeHeight = mailRect.sizeHeight;
        mailRect.scrollMaxY = rectSizeHeight + scrollDown;
        mailRect.scrollBarPosY = 100;
      }
    }

    public void SendButtonTouch(GmObjUIButton touchObj)
    {
      GmObjEditText editName = layout.FindObject("editName") as GmObjEditText;
      if (editName != null)
      {
        m_message = editName.GetText();
      }
      // The two requests take their parameters in different orders: mail sends the id then the
      // text, while present sends the text, the id, then the fixed 2. Any other MsgType sends
      // nothing and stays on the scene.
      switch (m_msgType)
      {
      case MsgType.FriendMail:

        int toUserId = m_toUserId;
        string sendMessage = m_message;
        wwwParamList.Add(toUserId);
        wwwParamList.Add(sendMessage);
        WWWStart("WWW/Friend/WWW_FriendSendMail", 0);

        break;
      case MsgType.Present:

        string ownMessage = m_message;
        int sendUserId = m_toUserId;
        int sendId = 2;
        wwwParamList.Add(ownMessage);
        wwwParamList.Add(sendUserId);
        Debug.LogWarning("送信先ユーザーID : " + sendUserId);
        wwwParamList.Add(sendId);
        WWWStart("WWW/Friend/WWW_FriendSendPresent", 0);

        break;
      }
    }

    public override void OnWWWSuccess(int wwwNo)
    {
      base.OnWWWSuccess(wwwNo);
      prevSceneChange();
    }

    public override void OnWWWFailure(int wwwNo, int errNo)
    {
      base.OnWWWFailure(wwwNo, errNo);
      prevSceneChange();
    }
  }
}
