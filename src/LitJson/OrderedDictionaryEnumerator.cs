/*
 * Adapts a generic enumerator of string-to-JsonData pairs to the non-generic IDictionaryEnumerator
 * interface, so code that expects dictionary entries can walk the pairs in their existing order.
 * Every member forwards to the wrapped enumerator, and Current, Entry, Key and Value all read its
 * current pair, so they are meaningful only after MoveNext has returned true.
 */
using System.Collections;
using System.Collections.Generic;

namespace LitJson {
    internal class OrderedDictionaryEnumerator : IEnumerator,
                                                 IDictionaryEnumerator {

        IEnumerator<KeyValuePair<string, JsonData>> list_enumerator;

        public object Current {
            get { return Entry; }
        }

        public DictionaryEntry Entry {
            get {
                KeyValuePair<string, JsonData> curr = list_enumerator.Current;
                return new DictionaryEntry (curr.Key, curr.Value);
            }
        }

        public object Key {
            get { return list_enumerator.Current.Key; }
        }

        public object Value {
            get { return list_enumerator.Current.Value; }
        }


        public OrderedDictionaryEnumerator(IEnumerator<KeyValuePair<string, JsonData>> enumerator) {
            list_enumerator = enumerator;
        }
        
        public bool MoveNext() {
            return list_enumerator.MoveNext ();
        }

        public void Reset() {
            list_enumerator.Reset ();
        }
    }
}
