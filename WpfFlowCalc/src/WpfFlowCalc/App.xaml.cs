/*
 * Gives App a static constructor that attaches the embedded-assembly loader, and adds enum
 * extension methods that return a member's DescriptionAttribute text. Both public helpers reduce
 * their input to a member name and a type and defer to GetEnumDescription.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Security.Authentication;
using System.Windows;
using WpfFlowCalc.Properties;



namespace WpfFlowCalc
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        static App()
        {
            // Before anything else runs, so that libraries embedded in the executable are found.
            Costura.AssemblyLoader.Attach();
        }
    }

    public static class EnumHelper
    {
        public static string GetDescription(this Enum value)
        {
            Type type = value.GetType();

            string name = value.ToString();

            return GetEnumDescription(name, type);
        }

        public static string GetDescriptionForEnum(this Type type, object value)
        {
            string name = value.ToString();

            return GetEnumDescription(name, type);
        }

        /// <summary>
        /// Looks the name up with reflection. If no member matches, as with an undefined numeric
        /// value whose ToString is digits, or the member has no Description, the name itself is
        /// returned.
        /// </summary>
        private static string GetEnumDescription(string value, Type type)
        {
            MemberInfo[] memberInfo = type.GetMember(value);

            if (memberInfo != null && memberInfo.Length > 0)
            {
                object[] attributes = memberInfo.First().GetCustomAttributes(typeof(DescriptionAttribute), false);

                var attribute = attributes.FirstOrDefault();

                if (attribute != null)
                {
                    return ((DescriptionAttribute)attribute).Description;
                }
            }

            return value;
        }

    }

}
