/*
 * Represents a state by name and abbreviation, and keeps each state's county list in one static
 * dictionary shared by all instances. Lookups go by value: Equals and GetHashCode compare Name and
 * Abbreviation, so separately built instances with equal values reach the same entry.
 * AddCountiesToState fills an entry, NeedsInitializing tells whether a state still lacks one, and
 * County_AdminDivision2ListForState reads it.
 */
using System;
using System.Collections.Generic;

namespace ZennoLia
{
    public class State_AdminDivision1
    {
        //static fields
        public static string UnknownAbbreviation = "?S";
        public static string UnknownStateString = "Unknown State";
        /// <summary>
        /// Name and Abbreviation must not change after a state is used as a key here, or its hash
        /// changes and the entry can no longer be found.
        /// </summary>
        private static Dictionary<State_AdminDivision1, List<County_AdminDivision2>> _StateCountyDictionary = new Dictionary<State_AdminDivision1, List<County_AdminDivision2>>();

        //properties
        public string Name { get; set; } = UnknownStateString;
        public string Abbreviation { get; set; } = UnknownAbbreviation;
        public List<County_AdminDivision2> County_AdminDivision2ListForState
        {
            get {
                if (_StateCountyDictionary.ContainsKey(this))
                {
                    // Returns the stored list itself, so changes made through it change the shared
                    // entry.
                    return _StateCountyDictionary[this];
                }
                else
                {
                    // A state with no entry gets a new one-item list holding
                    // CountryClass.UnknownCounty; it is built on each call and not stored.
                    return new List<County_AdminDivision2>() {CountryClass.UnknownCounty };
                }
            }
        }
        //display string
        public string NameAndAbbrevDisplayString { get { return this.Name + " [" + this.Abbreviation + "]";} }

        public State_AdminDivision1(string name, string abbreviation)
        {
            this.Name = name;
            this.Abbreviation = abbreviation;
        }

        internal void AddCountiesToState(State_AdminDivision1 state, List<County_AdminDivision2> countyList)
        {
            _StateCountyDictionary[state] = countyList;  //idempotent / last call wins
        }

        internal bool NeedsInitializing(State_AdminDivision1 aState)
        {
            // True whenever the state has no entry, including when the dictionary is empty.
            if ((_StateCountyDictionary.Count > 0) && (_StateCountyDictionary.ContainsKey(aState)))
            {
                return false;
            }
            return true;
        }

        //required overrides for value comparison
        public override string ToString()
        {
            return NameAndAbbrevDisplayString;
        }

        public override bool Equals(Object value)
        {
            if (value == null)
            {
                return false;
            }
            if (object.ReferenceEquals(this, value))
            {
                return true;
            }
            // The types must match exactly, so an instance of a derived type never equals a base
            // instance here.
            if (value.GetType() != this.GetType())
            {
                return false;
            }
            State_AdminDivision1 aState = value as State_AdminDivision1;
            return IsEqual(aState);
        }

        public bool Equals(State_AdminDivision1 aState)
        {
            if (aState == null)
            {
                return false;
            }
            if (object.ReferenceEquals(this, aState))
            {
                return true;
            }
            return IsEqual(aState);
        }

        private bool IsEqual(State_AdminDivision1 aState)
        {
            return string.Equals(Name, aState.Name) &&
                   string.Equals(Abbreviation, aState.Abbreviation);
        }

        public override int GetHashCode()
        {
            int hash = unchecked((int)2166136261);
            int prime = 16777619;
            // Name and then Abbreviation are folded in by multiply-then-xor, unchecked so overflow
            // wraps; a null part adds 0.
            unchecked
            {
                hash = (hash * prime) ^ (Name != null ? Name.GetHashCode() : 0);
                hash = (hash * prime) ^ (Abbreviation != null ? Abbreviation.GetHashCode() : 0);
                return hash;
            }
        }
    }
}
