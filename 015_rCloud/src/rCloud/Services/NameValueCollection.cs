/*
 * A string dictionary that provides GetValues and AllKeys, holding only one value per key.
 * GetValues always returns a one-element array whose element stays null when the key is missing.
 * AllKeys copies the keys into a new array.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace rCloud.Services
{
    public class NameValueCollection : Dictionary<string, string>
    {
        public System.String[] GetValues(System.String name)
        {
            var item = new string[1];
            string value = "";
            if (TryGetValue(name, out value)) { item[0] = value; }
            return item;
        }

        public System.String[] AllKeys => Keys.Select(k => k).ToArray();
    }
}
