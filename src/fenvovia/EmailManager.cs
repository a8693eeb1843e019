/*
 * Tracks unread mail from the server. After the GameDataGet message it asks for mail, drops any id
 * already recorded as read, and keeps the rest in m_listEmailData. Read ids are stored in
 * PlayerPrefs under "EmailReaded" as one '#'-joined string. Marking a mail read removes it from
 * the unread list, updates the home page count when logged in, and sends the full read list to the
 * server.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace fenvovia
{
    public class EmailData
    {
        public string _id;
        public string title;
        public string content;
        public string coin;
        public string tool;
    }

    public class EmailManager: MonoSingleton<EmailManager>
    {
        private List<EmailData> m_listEmailData;
        private List<string> m_listReadedEmail;

        public void Awake()
        {
            Messenger.AddListener (MessageDefines.GameDataGet, NetToAskForEmail);
            m_listEmailData = new List<EmailData> ();
            LoadLocalReadedEmailList ();
        }

        private void LoadLocalReadedEmailList()
        {
            if (m_listReadedEmail == null) {
                m_listReadedEmail = new List<string> ();
            }

            m_listReadedEmail.Clear ();

            string emailRead = PlayerPrefs.GetString ("EmailReaded", string.Empty);
            if (emailRead != string.Empty) {
                // For example, "a1#b2" gives a1 and b2; repeated ids are kept once.
                string [] emails = emailRead.Split (new char [] { '#' });
                for (int i = 0; i < emails.Length; i++) {
                    if (!m_listReadedEmail.Contains (emails [i])) {
                        m_listReadedEmail.Add (emails [i]);
                    }
                }

            }
        }

        public void AddReadedEmailIDToLocalList(EmailData ed)
        {
            // Returns early when the id is already read or when ed is not an object in the unread
            // list. EmailData does not override Equals, so Contains compares references.
            if (m_listReadedEmail.Contains(ed._id)) {
                return;
            }

            if (!m_listEmailData.Contains (ed)) {
                return;
            }

            m_listReadedEmail.Add (ed._id);

            // Rebuilds the whole stored string, so the read list [a1, b2] becomes "a1#b2".
            string s = string.Empty;
            foreach (string sid in m_listReadedEmail) {
                if (s != string.Empty) {
                    s += "#";
                }
                s += sid;
            }

            // PlayerPrefs.Save is not called here, so the string reaches disk only when Unity next
            // saves its prefs.
            PlayerPrefs.SetString ("EmailReaded", s);


            m_listEmailData.Remove (ed);

            RefreshUnReadEmailInMain ();

            // The whole read-id list is sent as a JSON array, not just the new id, and no callback
            // handles the reply.
            Networker.Instance.PushNotify ("UserReadEmail", LitJson.JsonMapper.ToJson(m_listReadedEmail));
            Networker.Instance.Notify (null, null);
        }

        public void NetToAskForEmail()
        {
            Networker.Instance.PushNotify ("UserEmail", "1");
            // NetFromEmailData receives the reply.
            Networker.Instance.Notify (NetFromEmailData, null);
        }

        void NetFromEmailData(LitJson.JsonData jsonData)
        {
            try{

                // Any exception below is swallowed by the empty catch. If it happens after the
                // Clear, the list keeps only the mails added before it.
                LitJson.JsonData emailJsonData = jsonData ["UserEmail"] ["eList"];
                if (emailJsonData == null) {
                    return;
                }
                // The server lists every unread mail, so the list is built again from it.
                m_listEmailData.Clear ();
                for (int i = 0; i < emailJsonData.Count; i ++) {
                    EmailData ed = new EmailData ();
                    // The object created above is replaced by the one deserialised from the entry.
                    ed = LitJson.JsonMapper.ToObject<EmailData> (emailJsonData[i].ToJson());

                    if (m_listReadedEmail.Contains (ed._id)) {
                        continue;
                    }

                    m_listEmailData.Add (ed);
                }

                RefreshUnReadEmailInMain ();
            }
            catch (Exception){

            }
        }

        /// <summary>
        /// Returns the first unread mail without removing it; it leaves the list only through
        /// AddReadedEmailIDToLocalList.
        /// </summary>
        public EmailData GetOneUnreadEmail()
        {
            if (m_listEmailData.Count <= 0) {
                return null;
            }

            return m_listEmailData [0];
        }

        public void RefreshUnReadEmailInMain()
        {
            // Before login the home page count is not touched.
            if (GameController.isLogin) {
                UIManager.Instance.GetUIWindow<StartWindow> (UIWindowType.Home_Page).ShowEmailCount (m_listEmailData.Count);
            }
        }
	}
}
