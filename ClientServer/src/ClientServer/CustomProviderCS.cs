/*
 * Holds one provider's display data: a name, image bytes, a keyboard, a service id, a main group
 * id and two captions. It has no logic. Every property reads or writes its own backing field
 * without checks, so whatever the caller sets is kept as given.
 */
namespace ClientServer
{
    public class CustomProviderCS
    {
        private string name;
        private byte[] image;
        private string keyboard;
        private string serviceid;
        private long maingroupid;
        private string bottomtext;
        private string toptext;

        /// <summary>
        /// Leaves every string and the image null and the main group id 0 until the properties are
        /// set.
        /// </summary>
        public CustomProviderCS()
        {
        }

        /// <summary>
        /// The arguments are positional and several strings sit side by side. Swapping keyboard,
        /// service id or the two texts still compiles and is stored without error.
        /// </summary>
        public CustomProviderCS(string in_name, byte[] in_image, string in_keyboard, string in_serviceid, long in_maingroupid, string in_bottomtext, string in_toptext)
        {
            this.name = in_name;
            this.image = in_image;
            this.keyboard = in_keyboard;
            this.serviceid = in_serviceid;
            this.maingroupid = in_maingroupid;
            this.bottomtext = in_bottomtext;
            this.toptext = in_toptext;
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// The array is stored by reference, so later changes to the caller's array show through
        /// this property.
        /// </summary>
        public byte[] Image
        {
            get
            {
                return this.image;
            }
            set
            {
                this.image = value;
            }
        }

        public string Keyboard
        {
            get
            {
                return this.keyboard;
            }
            set
            {
                this.keyboard = value;
            }
        }

        public string ServiceID
        {
            get
            {
                return this.serviceid;
            }
            set
            {
                this.serviceid = value;
            }
        }

        public long MainGroupID
        {
            get
            {
                return this.maingroupid;
            }
            set
            {
                this.maingroupid = value;
            }
        }

        public string BottomText
        {
            get
            {
                return this.bottomtext;
            }
            set
            {
                this.bottomtext = value;
            }
        }

        public string TopText
        {
            get
            {
                return this.toptext;
            }
            set
            {
                this.toptext = value;
            }
        }
    }
}
