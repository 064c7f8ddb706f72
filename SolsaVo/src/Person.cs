/*
 * Holds one user's id, password, head icon id, nickname, IP address and timestamp, each behind a
 * plain read-write property.
 */
using SolsaVo.Utilities;

namespace SolsaVo
{
    public class Person
    {
        private int personId;

        private string password;

        private int personHeadIconId;

        private string personNickeName;

        private string ipAddress;


        private long timeStamp;

        /// <summary>
        /// The default constructor takes a random id from getMyId and the first local address from
        /// GetLocalIp, and fixes the nickname and password; the head icon id and timestamp stay 0.
        /// </summary>
        public Person()
        {
            PersonId = SolsaVo.Utilities.StringUtil.getMyId();
            PersonNickeName = "BridaTro";
            password = "123";
            ipAddress = SolsaVo.Utilities.StringUtil.GetLocalIp();
        }

        /// <summary>
        /// Copies the given values straight into the fields, with no checks.
        /// </summary>
        public Person(int personId, int personHeadIconId, string personNickeName, string ipAddress, string loginTime, string pwd,
            long timeStamp)
        {
            this.personId = personId;
            this.personHeadIconId = personHeadIconId;
            this.personNickeName = personNickeName;
            this.ipAddress = ipAddress;
            this.password = pwd;


            this.timeStamp = timeStamp;
        }

        public int PersonId
        {
            get { return personId; }
            set { personId = value; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        public int PersonHeadIconId
        {
            get { return personHeadIconId; }
            set { personHeadIconId = value; }
        }

        public string PersonNickeName
        {
            get { return personNickeName; }
            set { personNickeName = value; }
        }

        public string IpAddress
        {
            get { return ipAddress; }
            set { ipAddress = value; }
        }

        public long TimeStamp
        {
            get { return timeStamp; }
            set { timeStamp = value; }
        }
    }

}
