// Stand-in of the host platform (not STOR's code): validation and the contexts in which an object is asked for
// its required attributes.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GEst.Expression;

namespace GEst
{
    public class RequiredAttributeContext { }

    /// <summary>The object is being validated before a save.</summary>
    public class ValidationContext : RequiredAttributeContext { }

    /// <summary>A list asks which attributes its styles read.</summary>
    public class StyleContext : RequiredAttributeContext { }

    /// <summary>A command of the object is being validated before it runs.</summary>
    public class CommandValidationContext : ValidationContext { }
}

namespace GEst.Common
{
    /// <summary>Validation errors by object and attribute.</summary>
    public class ValidateErrorsCollection : IEnumerable<KeyValuePair<(BaseObject, string), string>>
    {
        private readonly Dictionary<(BaseObject, string), string> errors = new Dictionary<(BaseObject, string), string>();

        public string this[BaseObject bo, ILexem attribute]
        {
            get => errors.TryGetValue((bo, attribute.ToString()), out var e) ? e : null;
            set => errors[(bo, attribute.ToString())] = value;
        }

        public string this[BaseObject bo, string attribute]
        {
            get => errors.TryGetValue((bo, attribute), out var e) ? e : null;
            set => errors[(bo, attribute)] = value;
        }

        public int Count => errors.Count;
        public void Add(ValidateErrorsCollection other) { foreach (var e in other.errors) errors[e.Key] = e.Value; }

        public IEnumerator<KeyValuePair<(BaseObject, string), string>> GetEnumerator() => errors.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public override string ToString() => string.Join("\n", errors.Values.Distinct());
    }
}

namespace VCLib.Exceptions
{
    /// <summary>A message for the user (not a fault): shown as it is.</summary>
    [System.Serializable]
    public class ClientInformationException : System.Exception
    {
        public ClientInformationException(string message) : base(message) { }
        public ClientInformationException(string message, System.Exception inner) : base(message, inner) { }
        public ClientInformationException(string message, string caption) : this(message, caption, GEst.Common.UI.MessageBoxIcon.Information) { }

        public ClientInformationException(string message, string caption, GEst.Common.UI.MessageBoxIcon icon, System.Exception inner = null, string details = null)
            : base(message, inner)
        {
            Caption = caption;
            Icon = icon;
            Details = details;
        }

        public string Caption { get; }
        public GEst.Common.UI.MessageBoxIcon Icon { get; } = GEst.Common.UI.MessageBoxIcon.Information;
        public string Details { get; }
    }
}
