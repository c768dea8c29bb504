/*
 * Converts fan model labels into numeric model ids and back, and maps a model id plus a range
 * label to a numeric range id. DoorFanModelToFirmwareModelId strips one known prefix and matches
 * the rest exactly, returning -1 when nothing matches. Its result is the id that the other two
 * methods switch on. GetSelsatoRangeId returns 0, and GetFanModelNameFromFirmwareId returns
 * "Unknown", for any id they have no branch for, including -1. The three methods share no state
 * and need no call order, since each is a chain of exact comparisons.
 */
namespace PelneVia.Common
{
    public static class DoorFanHelpers
    {
        /// <summary>
        /// Returns the model id for a label, with or without one of three prefixes, so "3000" and
        /// its prefixed form both give 4. Only one prefix is removed, chosen by the first
        /// StartsWith that succeeds, and the label is never lower-cased. A null label throws at the
        /// first StartsWith. An empty label passes every test unchanged, matches nothing and gives
        /// -1.
        /// </summary>
        public static int DoorFanModelToFirmwareModelId(string model)
        {

            // -1 survives when no label below matches. It lies outside every id the other two
            // methods know, so they answer 0 and "Unknown" for it.
            int retval = -1;

            // "Selsato Model" must be tested before "Selsato", or the "Model" word would stay in
            // the label and no model would match.
            if(model.StartsWith("Selsato Model"))
            {
                // Replace strips every occurrence, not just the prefix; Trim then drops the space
                // left behind, so "Selsato Model 3000" becomes "3000".
                model = model.Replace("Selsato Model", "").Trim();
            }
            else if(model.StartsWith("Selsato"))
            {
                // Replace needs no space after the prefix, and Trim drops any space that is left.
                // A prefix followed by " 3000" and a prefix joined directly to "3000" both end as
                // "3000" and return 4.
                model = model.Replace("Selsato", "").Trim();
            }
            else if(model.StartsWith("TEC"))
            {
                // This three-letter prefix needs no space after it. As a result, the name
                // GetFanModelNameFromFirmwareId gives for id 7 loses its first three letters,
                // leaving "3 110V", which matches nothing and returns -1.
                model = model.Replace("TEC", "").Trim();
            }

            // The rewrite runs after prefix removal, so a prefixed "3300SR" is caught as well. It
            // then takes the "3000SR" branch and returns 5, so "3300SR" has no id of its own.
            if(model == "3300SR")
            {
                model = "3000SR";
            }



            // Matching after prefix removal is exact and case-sensitive, so "selsato 3000" or
            // "3000 " with inner spacing returns -1.
            if (model == "5000")
            {
                // Ids do not follow label order: "5000" and "6000" are 20 and 21 while "200" is 1.
                // Neither 12 nor 23 is ever returned.
                retval = 20;
            }
            else if (model == "6000")
            {
                retval = 21;
            }
            else if (model == "200")
            {
                retval = 1;
            }
            else if (model == "1000")
            {
                // Two labels share id 2. The name method maps 2 back to the 1000 name only, so the
                // combined label is lost on a round trip.
                retval = 2;
            }
            else if (model == "1000/2000")
            {
                // "1000/2000" is matched as one whole string. It never reaches the "2000" branch,
                // and it gives 2, not 3.
                retval = 2;
            }
            else if (model == "2000")
            {
                retval = 3;
            }
            else if (model == "3000")
            {
                // For example, "3000" gives 4, and GetSelsatoRangeId then accepts the eleven-label
                // list that ids 2 to 5 share.
                retval = 4;
            }
            else if (model == "3000SR")
            {
                // Reached both by a plain "3000SR" and by "3300SR" after the rewrite above.
                retval = 5;
            }
            else if (model == "300")
            {
                // "300", "340" and "350" become 14 to 16, and GetSelsatoRangeId gives all three
                // the same ten numeric range labels.
                retval = 14;
            }
            else if (model == "340")
            {
                retval = 15;
            }
            else if (model == "350")
            {
                retval = 16;
            }
            else if (model == "450")
            {
                // "450" becomes 17, whose range list adds "74D" as an eleventh step.
                retval = 17;
            }
            else if (model == "240")
            {
                // "240" becomes 18, which has the same Open, Mid and Low ranges, with the same
                // numbers, as id 1.
                retval = 18;
            }
            else if (model == "4000")
            {
                // "4000" becomes 19. Its range list is the first four steps of the list for ids 20
                // and 21.
                retval = 19;
            }
            else if (model == "MN DB")
            {
                // The MN labels keep their inner spaces and parentheses and must match character
                // for character, so "MN 3(110V)" gives -1.
                retval = 6;
            }
            else if (model == "MN 3 (110V)")
            {
                retval = 7;
            }
            else if (model == "MN 3 (230V)")
            {
                retval = 8;
            }
            else if (model == "MN 4 (230V)")
            {
                // GetFanModelNameFromFirmwareId returns ids 6 to 9 under other names, and none of
                // those names comes back here as the same id.
                retval = 9;
            }

            else if (model == "Exhaust")
            {
                // The name for id 10 loses its prefix and becomes "Exhaust", which returns 10, so
                // this id survives a round trip.
                retval = 10;
            }
            else if (model == "TrueFlow")
            {
                // This label has no space, while the name for id 11 has one, so passing that name
                // back gives -1.
                retval = 11;
            }
             else if (model == "Hole Flow")
            {
                // Id 12 is skipped. "Hole Flow" is 13, and its name comes back unchanged.
                retval = 13;
            }
            else if(model == "500")
            {
                // Ids 22 and 24 have no branch in the other two methods, so they give range 0 and
                // the name "Unknown".
                retval = 22;
            }
            else if(model=="7000"){
                retval = 24;
            }
            return retval;

        }


        /// <summary>
        /// Returns the 1-based position of a range label within the list for one model id, or 0
        /// when either the id or the label is unknown. Only the first label of each list is
        /// compared ignoring case, and every later one is case-sensitive. For id 4, "open" gives 1
        /// and "C2" gives 7, but "c2" gives 0. A null label compares unequal to every literal and
        /// also gives 0.
        /// </summary>
        public static int GetSelsatoRangeId(int firmwareModelId, string rangeName)
        {

            //    //Selsato 200
            int retval = 0;
            // 0 remains when no model branch or no label matches, because every matched range id
            // starts at 1.
            if (firmwareModelId == 1)
            {
                // Ignoring case applies only to this first test in each model branch. The later
                // string.Compare calls use the default comparison, which is case-sensitive and
                // based on the current culture.
                if (string.Compare(rangeName, "Open", true) == 0)
                {
                    retval = 1;
                }
                else if (string.Compare(rangeName, "Mid") == 0)
                {
                    // Ids 1 and 18 share these three labels with the same numbers: "Mid" is 2 and
                    // "Low" is 3.
                    retval = 2;
                }
                else if (string.Compare(rangeName, "Low") == 0)
                {
                    retval = 3;
                }
            }
            //    //Selsato 1000
            else if (firmwareModelId == 2)
            {
                if (string.Compare(rangeName, "Open", true) == 0)
                {
                    // Ids 2, 3, 4 and 5 each repeat their own copy of one eleven-label list: Open,
                    // A, B, C8 to C1, then L4 to L1, numbered 1 to 11 in that order. A change to
                    // one copy leaves the other three as they were.
                    retval = 1;
                }
                else if (string.Compare(rangeName, "A") == 0)
                {
                    retval = 2;
                }
                else if (string.Compare(rangeName, "B") == 0)
                {
                    retval = 3;
                }
                else if (string.Compare(rangeName, "C8") == 0)
                {
                    // The C labels run C8, C6, C4, C2, C1 and take 4 to 8 in that order, so "C2"
                    // gives 7 and "C3" gives 0.
                    retval = 4;
                }
                else if (string.Compare(rangeName, "C6") == 0)
                {
                    retval = 5;
                }
                else if (string.Compare(rangeName, "C4") == 0)
                {
                    retval = 6;
                }
                else if (string.Compare(rangeName, "C2") == 0)
                {
                    retval = 7;
                }
                else if (string.Compare(rangeName, "C1") == 0)
                {
                    retval = 8;
                }
                else if (string.Compare(rangeName, "L4") == 0)
                {
                    // L4, L2 and L1 follow as 9, 10 and 11. "L3" matches nothing and gives 0.
                    retval = 9;
                }
                else if (string.Compare(rangeName, "L2") == 0)
                {
                    retval = 10;
                }
                else if (string.Compare(rangeName, "L1") == 0)
                {
                    retval = 11;
                }

            }
            //    //Selsato 2000
            else if (firmwareModelId == 3)
            {
                // Same list and numbers as id 2, so a given label yields the same range id under
                // both.
                if (string.Compare(rangeName, "Open", true) == 0)
                {
                    retval = 1;
                }
                else if (string.Compare(rangeName, "A") == 0)
                {
                    retval = 2;
                }
                else if (string.Compare(rangeName, "B") == 0)
                {
                    retval = 3;
                }
                else if (string.Compare(rangeName, "C8") == 0)
                {
                    retval = 4;
                }
                else if (string.Compare(rangeName, "C6") == 0)
                {
                    retval = 5;
                }
                else if (string.Compare(rangeName, "C4") == 0)
                {
                    retval = 6;
                }
                else if (string.Compare(rangeName, "C2") == 0)
                {
                    retval = 7;
                }
                else if (string.Compare(rangeName, "C1") == 0)
                {
                    retval = 8;
                }
                else if (string.Compare(rangeName, "L4") == 0)
                {
                    retval = 9;
                }
                else if (string.Compare(rangeName, "L2") == 0)
                {
                    retval = 10;
                }
                else if (string.Compare(rangeName, "L1") == 0)
                {
                    retval = 11;
                }

            }
            //    //Selsato 3000
            else if (firmwareModelId == 4)
            {
                if (string.Compare(rangeName, "Open", true) == 0)
                {
                    retval = 1;
                }
                else if (string.Compare(rangeName, "A") == 0)
                {
                    // For example, id 4 with "A" gives 2 and with "B" gives 3, exactly as under
                    // ids 2, 3 and 5.
                    retval = 2;
                }
                else if (string.Compare(rangeName, "B") == 0)
                {
                    retval = 3;
                }
                else if (string.Compare(rangeName, "C8") == 0)
                {
                    retval = 4;
                }
                else if (string.Compare(rangeName, "C6") == 0)
                {
                    retval = 5;
                }
                else if (string.Compare(rangeName, "C4") == 0)
                {
                    retval = 6;
                }
                else if (string.Compare(rangeName, "C2") == 0)
                {
                    retval = 7;
                }
                else if (string.Compare(rangeName, "C1") == 0)
                {
                    retval = 8;
                }
                else if (string.Compare(rangeName, "L4") == 0)
                {
                    retval = 9;
                }
                else if (string.Compare(rangeName, "L2") == 0)
                {
                    retval = 10;
                }
                else if (string.Compare(rangeName, "L1") == 0)
                {
                    retval = 11;
                }

            }
            //    //Selsato 3000SR
            else if (firmwareModelId == 5)
            {
                if (string.Compare(rangeName, "Open", true) == 0)
                {
                    // Id 5 is also reached from "3300SR" after its rewrite, so both labels share
                    // this list.
                    retval = 1;
                }
                else if (string.Compare(rangeName, "A") == 0)
                {
                    retval = 2;
                }
                else if (string.Compare(rangeName, "B") == 0)
                {
                    retval = 3;
                }
                else if (string.Compare(rangeName, "C8") == 0)
                {
                    retval = 4;
                }
                else if (string.Compare(rangeName, "C6") == 0)
                {
                    retval = 5;
                }
                else if (string.Compare(rangeName, "C4") == 0)
                {
                    retval = 6;
                }
                else if (string.Compare(rangeName, "C2") == 0)
                {
                    retval = 7;
                }
                else if (string.Compare(rangeName, "C1") == 0)
                {
                    retval = 8;
                }
                else if (string.Compare(rangeName, "L4") == 0)
                {
                    retval = 9;
                }
                else if (string.Compare(rangeName, "L2") == 0)
                {
                    retval = 10;
                }
                else if (string.Compare(rangeName, "L1") == 0)
                {
                    retval = 11;
                }


            }
            //    //TEC Duct
            else if (firmwareModelId == 6)
            {
                if (string.Compare(rangeName, "Open", true) == 0)
                {
                    // Id 6 has four steps: Open, then "Ring 1" to "Ring 3" as 2 to 4. The space in
                    // "Ring 1" is required.
                    retval = 1;
                }
                else if (string.Compare(rangeName, "Ring 1") == 0)
                {
                    retval = 2;
                }
                else if (string.Compare(rangeName, "Ring 2") == 0)
                {
                    retval = 3;
                }
                else if (string.Compare(rangeName, "Ring 3") == 0)
                {
                    retval = 4;
                }

            }
            //    //TEC3 110V
            else if (firmwareModelId == 7)
            {

                if (string.Compare(rangeName, "Open", true) == 0)
                {
                    // Ids 7, 8 and 9 share the list Open, A, B, C, D, E as 1 to 6. Labels such as
                    // "C8" or "B8" from other models give 0 here.
                    retval = 1;
                }
                else if (string.Compare(rangeName, "A") == 0)
                {
                    retval = 2;
                }
                else if (string.Compare(rangeName, "B") == 0)
                {
                    retval = 3;
                }
                else if (string.Compare(rangeName, "C") == 0)
                {
                    retval = 4;
                }
                else if (string.Compare(rangeName, "D") == 0)
                {
                    retval = 5;
                }
                else if (string.Compare(rangeName, "E") == 0)
                {
                    retval = 6;
                }

            }
            //    //TEC3 230V
            else if (firmwareModelId == 8)
            {
                if (string.Compare(rangeName, "Open", true) == 0)
                {
                    retval = 1;
                }
                else if (string.Compare(rangeName, "A") == 0)
                {
                    retval = 2;
                }
                else if (string.Compare(rangeName, "B") == 0)
                {
                    retval = 3;
                }
                else if (string.Compare(rangeName, "C") == 0)
                {
                    retval = 4;
                }
                else if (string.Compare(rangeName, "D") == 0)
                {
                    retval = 5;
                }
                else if (string.Compare(rangeName, "E") == 0)
                {
                    retval = 6;
                }

            }
            //    //TEC4 230V
            else if (firmwareModelId == 9)
            {
                if (string.Compare(rangeName, "Open", true) == 0)
                {
                    retval = 1;
                }
                else if (string.Compare(rangeName, "A") == 0)
                {
                    retval = 2;
                }
                else if (string.Compare(rangeName, "B") == 0)
                {
                    retval = 3;
                }
                else if (string.Compare(rangeName, "C") == 0)
                {
                    retval = 4;
                }
                else if (string.Compare(rangeName, "D") == 0)
                {
                    retval = 5;
                }
                else if (string.Compare(rangeName, "E") == 0)
                {
                    retval = 6;
                }

            }
            //    //TEC exhaust
            else if (firmwareModelId == 10)
            {
                // Id 10 has no Open step, and the ignore-case test falls on "E1". As a result,
                // "e1" gives 1 but "e2" gives 0.
                if (string.Compare(rangeName, "E1", true) == 0)
                {
                    retval = 1;
                }
                else if (string.Compare(rangeName, "E2") == 0)
                {
                    retval = 2;
                }
                else if (string.Compare(rangeName, "E3") == 0)
                {
                    retval = 3;
                }


            }
            //    //True Flow
            else if (firmwareModelId == 11)
            {
                if (string.Compare(rangeName, "14", true) == 0)
                {
                    // These labels are digit strings compared as text: "14" is 1 and "20" is 2,
                    // while "14.0" or " 14" give 0.
                    retval = 1;
                }
                else if (string.Compare(rangeName, "20") == 0)
                {
                    retval = 2;
                }
            }

            //    //Selsato Hole Flow
            else if (firmwareModelId == 13)
            {
                if (string.Compare(rangeName, "Hole Flow", true) == 0)
                {
                    // The only label for id 13 is the same string the model lookup matches,
                    // compared here ignoring case.
                    retval = 1;
                }
            }
            //    //Selsato 300
            else if (firmwareModelId == 14)
            {
                if (string.Compare(rangeName, "Open", true) == 0)
                {
                    // Ids 14, 15 and 16 share this list. The labels are compared as text, not
                    // parsed; they descend from 74 to 1 and number upward from 2 to 10, so "7"
                    // gives 7, "3" gives 8 and "07" gives 0.
                    retval = 1;
                }
                else if (string.Compare(rangeName, "74") == 0)
                {
                    retval = 2;
                }
                else if (string.Compare(rangeName, "47") == 0)
                {
                    retval = 3;
                }
                else if (string.Compare(rangeName, "29") == 0)
                {
                    retval = 4;
                }
                else if (string.Compare(rangeName, "18") == 0)
                {
                    retval = 5;
                }
                else if (string.Compare(rangeName, "11") == 0)
                {
                    retval = 6;
                }
                else if (string.Compare(rangeName, "7") == 0)
                {
                    retval = 7;
                }
                else if (string.Compare(rangeName, "3") == 0)
                {
                    retval = 8;
                }
                else if (string.Compare(rangeName, "2") == 0)
                {
                    retval = 9;
                }
                else if (string.Compare(rangeName, "1") == 0)
                {
                    retval = 10;
                }
            }

            //    //Selsato 340
            else if (firmwareModelId == 15)
            {
                if (string.Compare(rangeName, "Open", true) == 0)
                {
                    // Same list and numbers as id 14.
                    retval = 1;
                }
                else if (string.Compare(rangeName, "74") == 0)
                {
                    retval = 2;
                }
                else if (string.Compare(rangeName, "47") == 0)
                {
                    retval = 3;
                }
                else if (string.Compare(rangeName, "29") == 0)
                {
                    retval = 4;
                }
                else if (string.Compare(rangeName, "18") == 0)
                {
                    retval = 5;
                }
                else if (string.Compare(rangeName, "11") == 0)
                {
                    retval = 6;
                }
                else if (string.Compare(rangeName, "7") == 0)
                {
                    retval = 7;
                }
                else if (string.Compare(rangeName, "3") == 0)
                {
                    retval = 8;
                }
                else if (string.Compare(rangeName, "2") == 0)
                {
                    retval = 9;
                }
                else if (string.Compare(rangeName, "1") == 0)
                {
                    retval = 10;
                }

            }

            //    //Selsato 350
            else if (firmwareModelId == 16)
            {
                if (string.Compare(rangeName, "Open", true) == 0)
                {
                    // Same list and numbers as ids 14 and 15.
                    retval = 1;
                }
                else if (string.Compare(rangeName, "74") == 0)
                {
                    retval = 2;
                }
                else if (string.Compare(rangeName, "47") == 0)
                {
                    retval = 3;
                }
                else if (string.Compare(rangeName, "29") == 0)
                {
                    retval = 4;
                }
                else if (string.Compare(rangeName, "18") == 0)
                {
                    retval = 5;
                }
                else if (string.Compare(rangeName, "11") == 0)
                {
                    retval = 6;
                }
                else if (string.Compare(rangeName, "7") == 0)
                {
                    retval = 7;
                }
                else if (string.Compare(rangeName, "3") == 0)
                {
                    retval = 8;
                }
                else if (string.Compare(rangeName, "2") == 0)
                {
                    retval = 9;
                }
                else if (string.Compare(rangeName, "1") == 0)
                {
                    retval = 10;
                }
            }
            //    //Selsato 450
            else if (firmwareModelId == 17)
            {
                if (string.Compare(rangeName, "Open", true) == 0)
                {
                    // Id 17 repeats the ten labels of ids 14 to 16 and adds one more.
                    retval = 1;
                }
                else if (string.Compare(rangeName, "74") == 0)
                {
                    retval = 2;
                }
                else if (string.Compare(rangeName, "47") == 0)
                {
                    retval = 3;
                }
                else if (string.Compare(rangeName, "29") == 0)
                {
                    retval = 4;
                }
                else if (string.Compare(rangeName, "18") == 0)
                {
                    retval = 5;
                }
                else if (string.Compare(rangeName, "11") == 0)
                {
                    retval = 6;
                }
                else if (string.Compare(rangeName, "7") == 0)
                {
                    retval = 7;
                }
                else if (string.Compare(rangeName, "3") == 0)
                {
                    retval = 8;
                }
                else if (string.Compare(rangeName, "2") == 0)
                {
                    retval = 9;
                }
                else if (string.Compare(rangeName, "1") == 0)
                {
                    retval = 10;
                }
                else if (string.Compare(rangeName, "74D") == 0)
                {
                    // "74D" exists only for id 17 and comes last as 11, after "1" rather than next
                    // to "74".
                    retval = 11;
                }
            }
            //    //Selsato 240
            else if (firmwareModelId == 18)
            {
                if (string.Compare(rangeName, "Open", true) == 0)
                {
                    // Same three labels and numbers as id 1.
                    retval = 1;
                }
                else if (string.Compare(rangeName, "Mid") == 0)
                {
                    retval = 2;
                }
                else if (string.Compare(rangeName, "Low") == 0)
                {
                    retval = 3;
                }
            }
            //    //Selsato 4000
            else if (firmwareModelId == 19)
            {
                if (string.Compare(rangeName, "Open", true) == 0)
                {
                    // Id 19 uses the first four labels of the list for ids 20 and 21, with the
                    // same numbers. "B2" and the later labels give 0 here.
                    retval = 1;
                }
                else if (string.Compare(rangeName, "A") == 0)
                {
                    retval = 2;
                }
                else if (string.Compare(rangeName, "B8") == 0)
                {
                    retval = 3;
                }
                else if (string.Compare(rangeName, "B4") == 0)
                {
                    retval = 4;
                }
            }

            //    //Selsato 5000
            else if (firmwareModelId == 20)
            {
                if (string.Compare(rangeName, "Open", true) == 0)
                {
                    // Ids 20 and 21 share nine labels: Open, A, then B8, B4, B2, B1 as 3 to 6,
                    // then B74, B47, B29 as 7 to 9.
                    retval = 1;
                }
                else if(string.Compare(rangeName, "A")==0)
                {
                    retval = 2;
                }
                else if (string.Compare(rangeName, "B8") == 0)
                {
                    retval = 3;
                }
                else if (string.Compare(rangeName, "B4") == 0)
                {
                    retval = 4;
                }
                else if (string.Compare(rangeName, "B2") == 0)
                {
                    retval = 5;
                }
                else if (string.Compare(rangeName, "B1") == 0)
                {
                    retval = 6;
                }
                else if (string.Compare(rangeName, "B74") == 0)
                {
                    retval = 7;
                }
                else if (string.Compare(rangeName, "B47") == 0)
                {
                    retval = 8;
                }
                else if (string.Compare(rangeName, "B29") == 0)
                {
                    retval = 9;
                }
            }
            //    //Selsato 6000
            else if (firmwareModelId == 21)
            {
                if (string.Compare(rangeName, "Open", true) == 0)
                {
                    // Same list and numbers as id 20.
                    retval = 1;
                }
                else if (string.Compare(rangeName, "A") == 0)
                {
                    retval = 2;
                }
                else if (string.Compare(rangeName, "B8") == 0)
                {
                    retval = 3;
                }
                else if (string.Compare(rangeName, "B4") == 0)
                {
                    retval = 4;
                }
                else if (string.Compare(rangeName, "B2") == 0)
                {
                    retval = 5;
                }
                else if (string.Compare(rangeName, "B1") == 0)
                {
                    retval = 6;
                }
                else if (string.Compare(rangeName, "B74") == 0)
                {
                    retval = 7;
                }
                else if (string.Compare(rangeName, "B47") == 0)
                {
                    retval = 8;
                }
                else if (string.Compare(rangeName, "B29") == 0)
                {
                    retval = 9;
                }
            }
            // Ids 12, 22 and 24 and the no-match value -1 have no branch, so they always return 0,
            // whatever the label.
            return retval;
        }

        /// <summary>
        /// Returns a display name for a model id, or "Unknown" for any id without a branch,
        /// including 12, 22, 24 and -1. DoorFanModelToFirmwareModelId does not accept every name
        /// back: the name for id 4 gives 4 again, but the names for ids 6 to 9 and 11 give -1.
        /// </summary>
        public static string GetFanModelNameFromFirmwareId(int firmwareModelId)
        {

            //    //Selsato 200
            var retval = "Unknown";
            // Ids 1 to 11 and 13 to 21 each have exactly one branch, and every name is distinct.
            if (firmwareModelId == 1)
            {
                retval = "Selsato 200";
            }
            //    //Selsato 1000
            else if (firmwareModelId == 2)
            {
                retval ="Selsato 1000";
            }
            //    //Selsato 2000
            else if (firmwareModelId == 3)
            {
                retval="Selsato 2000";
            }
            //    //Selsato 3000
            else if (firmwareModelId == 4)
            {
                retval= "Selsato 3000";
            }
            //    //Selsato 3000SR
            else if (firmwareModelId == 5)
            {
                retval="Selsato 3000SR";
            }
            //    //TEC Duct
            else if (firmwareModelId == 6)
            {
                // The names for ids 6 to 9 differ from the labels that
                // DoorFanModelToFirmwareModelId matches for them.
                retval="TEC Duct";
            }
            //    //TEC3 110V
            else if (firmwareModelId == 7)
            {
                retval = "TEC3 110V";
            }
            //    //TEC3 230V
            else if (firmwareModelId == 8)
            {
                retval = "TEC3 230V";
            }
            //    //TEC4 230V
            else if (firmwareModelId == 9)
            {
                retval= "TEC4 230V";
            }
            //    //TEC exhaust
            else if (firmwareModelId == 10)
            {
                // This is the only name for ids 6 to 11 that maps back to its own id.
                retval="TEC Exhaust";
            }
            //    //True Flow
            else if (firmwareModelId == 11)
            {
                // This name has a space, unlike the label "TrueFlow" that gives 11.
                retval = "True Flow";
            }

            //    //Selsato Hole Flow
            else if (firmwareModelId == 13)
            {
                // This name has no prefix, and "Hole Flow" maps back to 13.
                retval="Hole Flow";
            }
            //    //Selsato 300
            else if (firmwareModelId == 14)
            {
                retval="Selsato 300";
            }

            //    //Selsato 340
            else if (firmwareModelId == 15)
            {
                retval="Selsato 340";
            }

            //    //Selsato 350
            else if (firmwareModelId == 16)
            {
                retval="Selsato 350";
            }
            //    //Selsato 450
            else if (firmwareModelId == 17)
            {
                retval="Selsato 450";
            }
            //    //Selsato 240
            else if (firmwareModelId == 18)
            {
                retval="Selsato 240";
            }
            //    //Selsato 4000
            else if (firmwareModelId == 19)
            {
                retval="Selsato 4000";
            }

            //    //Selsato 5000
            else if (firmwareModelId == 20)
            {
                retval="Selsato 5000";
            }
            //    //Selsato 6000
            else if (firmwareModelId == 21)
            {
                // Ids 22 and 24, which DoorFanModelToFirmwareModelId can return, fall past this
                // last branch.
                retval ="Selsato 6000";
            }
            // The result is never null, because the initial "Unknown" stays when no branch
            // matched.
            return retval;
        }
    }
}
