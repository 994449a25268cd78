/*
 * Maps a power of ten to a short suffix and a long English name, such as "K" and "Thousand", for
 * writing large numbers. A fixed table holds one row for each multiple of three from 0 to 309
 * digits. GetExponent first rejects exponents outside 0 to ExponentMax, then picks a row by
 * dividing the exponent by three. The first row has empty strings, so numbers below a thousand get
 * no suffix.
 */
using System;
using UnityEngine;

namespace Alrenix.Baseball
{
    /// <summary>
    /// Has no instance members, so callers use the static table, limit and lookup directly.
    /// </summary>
    public class Exponent
    {
        /// <summary>
        /// One table row: the power of ten at which the row begins, and a short and a long label
        /// for it.
        /// </summary>
        public struct ExponentName
        {
            /// <summary>
            /// In the table this is always three times the row's index, and GetExponent's division
            /// by three depends on that.
            /// </summary>
            public readonly int digits;
            /// <summary>
            /// Short suffix of one to four letters in the table; it is empty in the first row.
            /// </summary>
            public readonly string abbr;
            /// <summary>
            /// Full name; like abbr, it is empty in the first row.
            /// </summary>
            public readonly string name;

            /// <summary>
            /// Stores the values as given without any checks, so the relation between digits and
            /// index holds only because of how the table is written.
            /// </summary>
            public ExponentName(int digits, string abbr, string name)
            {
                this.digits = digits;
                this.abbr = abbr;
                this.name = name;
            }

        }

        /// <summary>
        /// Index i holds the row for 10^(3i), which gives 104 rows from 0 to 309 digits. The field
        /// is public and not readonly, so replacing or reordering rows changes what GetExponent
        /// returns.
        /// </summary>
        public static ExponentName[] Exponents = new ExponentName[]
        {
            new ExponentName(0, string.Empty, string.Empty),
            new ExponentName(3, "K", "Thousand"),
            new ExponentName(6, "M", "Million"),
            new ExponentName(9, "B", "Billion"),
            new ExponentName(12, "T", "Trillion"),
            new ExponentName(15, "Qt", "Quadrillion"),
            new ExponentName(18, "Qn", "Quintillion"),
            new ExponentName(21, "Sx", "Sextillion"),
            new ExponentName(24, "Sp", "Septillion"),
            new ExponentName(27, "Oc", "Octillion"),
            new ExponentName(30, "No", "Nonillion"),
            new ExponentName(33, "Dc", "Decillion"),
            new ExponentName(36, "Und", "Undecillion"),
            new ExponentName(39, "Dud", "Duodecillion"),
            new ExponentName(42, "Trd", "Tredecillion"),
            new ExponentName(45, "Qtd", "Quattuordecillion"),
            new ExponentName(48, "Qnd", "Quindecillion"),
            new ExponentName(51, "Sxd", "Sexdecillion"),
            new ExponentName(54, "Spd", "Septendecillion"),
            new ExponentName(57, "Ocd", "Octodecillion"),
            new ExponentName(60, "Nod", "Novendecillion"),
            new ExponentName(63, "Vig", "Vigintillion"),
            new ExponentName(66, "Unv", "Unvigintillion"),
            new ExponentName(69, "Duv", "Duovigintillion"),
            new ExponentName(72, "Trv", "Trevigintillion"),
            new ExponentName(75, "Qtv", "Quattuorvigintillion"),
            new ExponentName(78, "Qnv", "Quinquavigintillion"),
            new ExponentName(81, "Sxv", "Sexvigintillion"),
            new ExponentName(84, "Spv", "Septemvigintillion"),
            new ExponentName(87, "Ocv", "Octovigintillion"),
            new ExponentName(90, "Nov", "Novemvigintillion"),
            new ExponentName(93, "Trg", "Trigintillion"),
            new ExponentName(96, "Unt", "Untrigintillion"),
            new ExponentName(99, "Dut", "Duotrigintillion"),
            new ExponentName(102, "Trt", "Tretrigintillion"),
            new ExponentName(105, "Qtt", "Quattuortrigintillion"),
            new ExponentName(108, "Qnt", "Quinquatrigintillion"),
            new ExponentName(111, "Sxt", "Sextrigintillion"),
            new ExponentName(114, "Spt", "Septentrigintillion"),
            new ExponentName(117, "Oct", "Octotrigintillion"),
            new ExponentName(120, "Nvt", "Noventrigintillion"),
            new ExponentName(123, "Qug", "Quadragintillion"),
            new ExponentName(126, "Unq", "Unquadragintillion"),
            new ExponentName(129, "Duq", "Duoquadragintillion"),
            new ExponentName(132, "Trq", "Trequadragintillion"),
            new ExponentName(135, "Qtq", "Quattuorquadragintillion"),
            new ExponentName(138, "Qnq", "Quinquaquadragintillion"),
            new ExponentName(141, "Sxq", "Sexquadragintillion"),
            new ExponentName(144, "Spq", "Septenquadragintillion"),
            new ExponentName(147, "Ocq", "Octoquadragintillion"),
            new ExponentName(150, "Nvq", "Novenquadragintillion"),
            new ExponentName(153, "Qng", "Quinquagintillion"),
            new ExponentName(156, "Unu", "Unquinquagintillion"),
            new ExponentName(159, "Duu", "Duoquinquagintillion"),
            new ExponentName(162, "Tru", "Trequinquagintillion"),
            new ExponentName(165, "Qtu", "Quattuorquinquagintillion"),
            new ExponentName(168, "Qnu", "Quinquaquinquagintillion"),
            new ExponentName(171, "Sxu", "Sexquinquagintillion"),
            new ExponentName(174, "Spu", "Septenquinquagintillion"),
            new ExponentName(177, "Ocu", "Octoquinquagintillion"),
            new ExponentName(180, "Nvu", "Novenquinquagintillion"),
            new ExponentName(183, "Sxg", "Sexagintillion"),
            new ExponentName(186, "Uns", "Unsexagintillion"),
            new ExponentName(189, "Dus", "Duosexagintillio"),
            new ExponentName(192, "Trs", "Tresexagintillion"),
            new ExponentName(195, "Qts", "Quattuorsexagintillion"),
            new ExponentName(198, "Qns", "Quinquasexagintillion"),
            new ExponentName(201, "Sxs", "Sexsexagintillion"),
            new ExponentName(204, "Sps", "Septensexagintillion"),
            new ExponentName(207, "Ocs", "Octosexagintillion"),
            new ExponentName(210, "Nvs", "Novensexagintillion"),
            new ExponentName(213, "Seg", "Septuagintillion"),
            new ExponentName(216, "Unp", "Unseptuagintillion"),
            new ExponentName(219, "Dup", "Duoseptuagintillion"),
            new ExponentName(222, "Trp", "Treseptuagintillion"),
            new ExponentName(225, "Qtp", "Quattuorseptuagintillion"),
            new ExponentName(228, "Qnp", "Quinquaseptuagintillion"),
            new ExponentName(231, "Sxp", "Sexseptuagintillion"),
            new ExponentName(234, "Spp", "Septenseptuagintillion"),
            new ExponentName(237, "Ocp", "Octoseptuagintillion"),
            new ExponentName(240, "Nvp", "Novenseptuagintillion"),
            new ExponentName(243, "Ocg", "Octogintillion"),
            new ExponentName(246, "Uno", "Unoctogintillion"),
            new ExponentName(249, "Duo", "Duooctogintillion"),
            new ExponentName(252, "Tro", "Treoctogintillion"),
            new ExponentName(255, "Qto", "Quattuoroctogintillion"),
            new ExponentName(258, "Qno", "Quinquaoctogintillion"),
            new ExponentName(261, "Sxo", "Sexoctogintillion"),
            new ExponentName(264, "Spo", "Septenoctogintillion"),
            new ExponentName(267, "Oco", "Octooctogintillion"),
            new ExponentName(270, "Nvo", "Novenoctogintillion"),
            new ExponentName(273, "Nog", "Nonagintillion"),
            new ExponentName(276, "Unn", "Unnonagintillion"),
            new ExponentName(279, "Dun", "Duononagintillion"),
            new ExponentName(282, "Trn", "Trenonagintillion"),
            new ExponentName(285, "Qtn", "Quattuornonagintillion"),
            new ExponentName(288, "Qnn", "Quinquanonagintillion"),
            new ExponentName(291, "Sxn", "Sexnonagintillion"),
            new ExponentName(294, "Spn", "Septennonagintillion"),
            new ExponentName(297, "Ocn", "Octononagintillion"),
            new ExponentName(300, "Nvn", "Novennonagintillion"),
            new ExponentName(303, "Cen", "Centillion"),
            new ExponentName(306, "Uncn", "Uncentillion"),
            new ExponentName(309, "Ducn", "Duocentillion"),
        };

        /// <summary>
        /// Largest exponent GetExponent accepts. 309 / 3 = 103 is the table's last index, so
        /// raising this limit without adding rows would make the lookup index past the end of the
        /// array.
        /// </summary>
        public const int ExponentMax = 309;

        /// <summary>
        /// Returns the row for the power of ten given by exponent, rounded down to a multiple of three.
        /// For example, exponent 7 gives index 2, "M" / "Million", and exponent 2 gives the empty first row.
        /// </summary>
        public static ExponentName GetExponent (long exponent)
        {
            // The negative check is needed because long division truncates toward zero: without
            // it, -1 / 3 = 0 would return the empty first row instead of throwing.
            if (exponent < 0 || exponent > ExponentMax)
            {
                // Throws a plain System.Exception, so callers can only catch the general type.
                // Both 310 and -3 end up here.
                throw new Exception(string.Format("Trying to access out-of-bounds exponent name! (Exponent = {0}", exponent));
            }

            // Worked examples: 308 / 3 = 102 gives the "Uncn" row, and 309 / 3 = 103 gives "Ducn",
            // the last row. ExponentName is a struct, so the caller receives a copy.
            return Exponents[exponent / 3];
        }
    }
}
