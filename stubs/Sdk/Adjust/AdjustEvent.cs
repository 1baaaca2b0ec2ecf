// Stand-in for the Adjust SDK (com.adjust.sdk.AdjustEvent): an event token with its values.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        string eventToken;
        double? revenue;
        string currency;
        string transactionId;
        readonly List<KeyValuePair<string, string>> partnerList = new List<KeyValuePair<string, string>>();

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }

        public void setRevenue(double amount, string currency)
        {
            this.revenue = amount;
            this.currency = currency;
        }

        public void setTransactionId(string transactionId)
        {
            this.transactionId = transactionId;
        }

        public void addPartnerParameter(string key, string value)
        {
            partnerList.Add(new KeyValuePair<string, string>(key, value));
        }

        public override string ToString()
        {
            StringBuilder text = new StringBuilder(eventToken ?? string.Empty);
            if (revenue.HasValue)
            {
                text.Append(" revenue=").Append(revenue.Value.ToString(CultureInfo.InvariantCulture)).Append(' ').Append(currency);
            }
            if (transactionId != null)
            {
                text.Append(" transactionId=").Append(transactionId);
            }
            foreach (KeyValuePair<string, string> pair in partnerList)
            {
                text.Append(' ').Append(pair.Key).Append('=').Append(pair.Value);
            }
            return text.ToString();
        }
    }
}
