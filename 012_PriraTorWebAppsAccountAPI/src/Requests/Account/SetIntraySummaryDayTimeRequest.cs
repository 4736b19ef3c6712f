/*
 * MediatR command without a result that carries IntrayTime and IntrayDays as unparsed strings,
 * fixed once the constructor sets them.
 */
using MediatR;

namespace PriraTor.WebApps.Account.API.Requests.Account
{
    public class SetIntraySummaryDayTimeRequest : IRequest
    {
        public SetIntraySummaryDayTimeRequest(string intrayTime, string intrayDays)
        {
            IntrayTime = intrayTime;
            IntrayDays = intrayDays;
        }

        public string IntrayTime { get;  }
        public string IntrayDays { get;  }
    }
}
