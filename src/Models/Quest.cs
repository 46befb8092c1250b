/*
 * Quest model built from an XML definition plus server progress JSON. The XML supplies the id,
 * target count, name, tab type and rewards, while the JSON supplies the current count, status and
 * server type. Update can refresh progress later, and CounterAdd, QuestReceived, QuestDisabled and
 * QuestCounterReset change it locally.
 */
using System.Collections.Generic;
using System.Xml;
using Kitchen;
using LitJson;

namespace Models {
    public class Quest {
        public int Id {
            get;
            private set;
        }

        /// <summary>
        /// Status is kept as a raw int so that Update can store the server value directly.
        /// </summary>
        private int _status;
        public QuestStatus Status {
            get {
                return (QuestStatus)_status;
            }

            private set {
                _status = (int)value;
            }
        }

        public XmlNode XmlData {
            get;
            private set;
        }

        public QuestName QuestName {
            get;
            private set;
        }

        public QuestTabType QuestTabType {
            get;
            private set;
        }
		public List<QuestRewardData> QuestRewards {
			get;
            private set;
		}

		public int QuestNeedCount {
			get;
			set;
		}

		public int QuestCurrentCount {
			get;
			set;
		}

		public string ServerQuestType {
			get;
			private set;
		}

		public string QuestLocationId {
			get;
			private set;
		}

		public Quest () {}

		public Quest(JsonData progressData, XmlNode xmlData, string locationId = "") {
            XmlData = xmlData;
            // Update runs first, so progressData must already hold numeric c and s entries.
            Update(progressData);

            Id = utils.XmlDataAdapter.attrAsInt(XmlData, "id", false);

			// If needCount is missing, the target stays at 0.
			QuestNeedCount = utils.XmlDataAdapter.hasOwnProperty(XmlData, "needCount") ? utils.XmlDataAdapter.attrAsInt(XmlData, "needCount", false) : 0;

			QuestName = (QuestName)System.Enum.Parse(typeof(QuestName), utils.XmlDataAdapter.attrAsString(XmlData, "name"));

			ServerQuestType = (string)progressData["t"];

			QuestLocationId = locationId;

			XmlNodeList rewards;
			// Any other type string leaves QuestTabType at its default value.
			switch (utils.XmlDataAdapter.attrAsString(XmlData, "type")) {
				case "main":
				case "main-repeating":
				case "main-location":
					QuestTabType = QuestTabType.Main;
					break;
				case "daily":
					QuestTabType = QuestTabType.Daily;
					break;
				case "weekly":
					QuestTabType = QuestTabType.Weekly;
					break;
			}

			QuestRewards = new List<QuestRewardData>();
			// Rewards are the children of the rewards element; each has a type parsed to
			// QuestRewardType and an integer value.
			rewards = XmlData["rewards"].ChildNodes;

            for (int i = 0; i < rewards.Count; i++) {
                var xmlReward = rewards [i];

                QuestRewards.Add(new QuestRewardData() {
                    QuestRewardType = (QuestRewardType)System.Enum.Parse(typeof(QuestRewardType), utils.XmlDataAdapter.attrAsString(xmlReward, "type")),
                    QuestRewardCount = utils.XmlDataAdapter.attrAsInt(xmlReward, "value", false)
                });
            }
        }

		public void Update(JsonData progressData) {
			QuestCurrentCount = (int)progressData["c"];
			_status = (int)progressData["s"];
		}

		/// <summary>
		/// Caps the count at QuestNeedCount and sets the quest to Complete once it reaches that
		/// target. Example: with a need of 5 and a count of 4, adding 3 gives 7, which is capped to
		/// 5, so the status becomes Complete.
		/// </summary>
		public void CounterAdd(int newCounter) {
			QuestCurrentCount += newCounter;
			if (QuestCurrentCount > QuestNeedCount) {
				QuestCurrentCount = QuestNeedCount;
			}
			if (QuestCurrentCount == QuestNeedCount) {
				Status = QuestStatus.Complete;
			}
		}

		public void QuestReceived() {
			Status = QuestStatus.Received;
		}

		public void QuestDisabled() {
			Status = QuestStatus.NotActive;
		}

		public void QuestCounterReset() {
			QuestCurrentCount = 0;
		}
    }

    /// <summary>
    /// Plain field container with no behaviour of its own.
    /// </summary>
    public class QuestUpdateData {
        public QuestName QuestName;
        public int QuestCount;
        public bool IsLocationQuest;
        public bool NeedReset;
    }
}
