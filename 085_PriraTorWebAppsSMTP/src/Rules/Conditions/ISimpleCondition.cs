/*
 * Holds the string keys a simple condition uses: the kind of test to apply, and the message field
 * it reads, such as a recipient address, the subject or the body. Both are groups of constants in
 * structs with no instance state.
 */
namespace PriraTor.WebApps.SMTP.Rules.Conditions
{
    public struct SimpleConditionTestType
    { 
        public const string Equals = "equals";
        public const string StartsWith = "startsWith";
        public const string EndsWith = "endsWith";
        public const string Contains = "contains";
        public const string True = "true";
        public const string False = "false";
        public const string Matches = "matches";
        public const string Exists = "exists";
    }

    public struct SimpleConditionValueType
    {
        public const string ToAddress = "address.to";
        public const string FromAddress = "address.from";
        public const string CcAddress = "address.cc";
        public const string BccAddress = "address.bcc";
        public const string Subject = "subject";
        public const string Body = "body";
    }
}
