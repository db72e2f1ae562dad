// Stand-in for the COM library ADODB (Microsoft ActiveX Data Objects), which has no build for Linux:
// only the Fields collection that CDO's configuration hands out, with the members the project calls.
using System.Collections.Generic;

namespace ADODB
{
    public class Field
    {
        public object Value { get; set; }

        /// <summary>The value as last saved by Fields.Update.</summary>
        public object UnderlyingValue { get; internal set; }
    }

    public class Fields
    {
        readonly Dictionary<string, Field> fields = new Dictionary<string, Field>();

        /// <summary>A field not yet in the collection is added on first use.</summary>
        public Field this[string name]
        {
            get
            {
                Field field;
                if (!fields.TryGetValue(name, out field))
                {
                    fields[name] = field = new Field();
                }
                return field;
            }
        }

        /// <summary>Saves the values set since the last call; only saved values take effect.</summary>
        public void Update()
        {
            foreach (Field field in fields.Values)
            {
                field.UnderlyingValue = field.Value;
            }
        }
    }
}
