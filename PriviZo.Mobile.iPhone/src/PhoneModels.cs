using System;
using System.Collections.Generic;

namespace PriviZo.Mobile.iPhone
{
    /// <summary>The call_history flags of a call.</summary>
    public enum CallType
    {
        Unknow = 0,
        Call_In = 4,
        Call_Out = 5
    }

    /// <summary>How often a calendar event comes again.</summary>
    public enum RepeatTypes
    {
        None,
        Daily,
        Weekly,
        Monthly,
        Yearly
    }

    /// <summary>A conversation with one person, or with several.</summary>
    public enum MessageGroupType
    {
        PersonSingle,
        PersonGroup
    }

    /// <summary>What a conversation is rebuilt from: its group, addresses and messages.</summary>
    public class SMSInfoClass
    {
        private List<string> m_addressList = new List<string>();
        private List<int> m_msgIdList = new List<int>();

        public int GroupID { get; set; }
        public MessageGroupType GroupType { get; set; }
        public long Hash { get; set; }
        public int NewestMsgID { get; set; }
        public int UnreadCount { get; set; }

        public List<string> AddressList
        {
            get { return m_addressList; }
            set { m_addressList = value; }
        }

        public List<int> MsgIdList
        {
            get { return m_msgIdList; }
            set { m_msgIdList = value; }
        }
    }

    public enum MMSItemType
    {
        Unknown,
        SMSText,
        SMSImage,
        SMSVCard
    }

    /// <summary>
    /// One part of an MMS: its kind, the row (or file) it comes from, its data and a preview.
    /// </summary>
    public class MMSItem
    {
        public MMSItem(MMSItemType itemType, string id, byte[] data)
            : this(itemType, id, data, null)
        {
        }

        public MMSItem(MMSItemType itemType, string id, byte[] data, byte[] previewData)
        {
            ItemType = itemType;
            ID = id;
            Data = data;
            PreviewData = previewData;
        }

        public MMSItemType ItemType { get; private set; }
        public string ID { get; private set; }
        public byte[] Data { get; private set; }
        public string PreviewID { get; private set; }
        public byte[] PreviewData { get; private set; }

        public void SetItemData(string id, MMSItemType itemType, byte[] data)
        {
            ID = id;
            ItemType = itemType;
            Data = data;
        }

        public void SetItemPreviewData(string id, MMSItemType itemType, byte[] data)
        {
            PreviewID = id;
            ItemType = itemType;
            PreviewData = data;
        }
    }

    /// <summary>An MMS: its SMIL layout and its parts by part id.</summary>
    public class MMS
    {
        private readonly Dictionary<long, MMSItem> m_items = new Dictionary<long, MMSItem>();

        public long MesssageID { get; set; }
        public string SMIL { get; set; }

        public Dictionary<long, MMSItem> DicMMSItems
        {
            get { return m_items; }
        }
    }
}
