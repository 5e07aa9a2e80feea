/*
 * Holds process-wide static state for the dating banner flow: the user's own sex, age, name, phone
 * and city, the sought partner's sex and age range, plus the provider, payment page and last page
 * shown. Callers set these properties as the user moves through pages, and FullNumber reads them
 * back to build one semicolon-separated key=value string. Nothing resets the values between
 * sessions, so each one keeps whatever was last assigned.
 */
using pelranix;
using System;

namespace Pages.Banner.Dating.Helpers
{
    public static class DatingGlobalValues
    {
        public static readonly string ServiceID = "1015"; 

        public static ProviderItem DatingProvider { get; set; }

        public static Object PaymentSystemIndexPage { get; set; }

        /// <summary>
        /// Nullable so an unanswered question stays null; FullNumber then writes it as an empty
        /// value, e.g. "gender=;".
        /// </summary>
        public static int? MySex { get; set; }

        public static int? MyAge { get; set; }

        public static string Name { get; set; }

        /// <summary>
        /// FullNumber expects at least ten digits here: they are split 3-3-2-2 and any characters
        /// after the tenth are left out.
        /// </summary>
        public static string Phone { get; set; }

        public static int? EnemySex { get; set; }

        public static int? EnemyAgeFrom { get; set; }

        public static int? EnemyAgeTo { get; set; }

        public static DatingPage LastPage { get; set; }

        public static string City { get; set; }

        public static decimal AmountFrom { get; set; }

        public static string FullNumber 
        { 
            get
            {
                // A null Phone throws NullReferenceException, and fewer than ten characters throws
                // ArgumentOutOfRangeException from Substring. For example, Phone "9161234567" ends
                // the string with "phone=+7(916)123-45-67".
                return string.Format("userName={0};age={1};findAgeFrom={2};findAgeTo={3};gender={4};findGender={5};terminalCity={6};phone=+7({7}){8}-{9}-{10}",  
                                                                                                                         Name, 
                                                                                                                         MyAge, 
                                                                                                                         EnemyAgeFrom, 
                                                                                                                         EnemyAgeTo, 
                                                                                                                         MySex, 
                                                                                                                         EnemySex, 
                                                                                                                         City, 
                                                                                                                         Phone.Substring(0,3),
                                                                                                                         Phone.Substring(3,3),
                                                                                                                         Phone.Substring(6,2),
                                                                                                                         Phone.Substring(8,2));
            }
        }
    }
}
