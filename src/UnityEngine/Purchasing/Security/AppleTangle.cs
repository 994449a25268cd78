/*
 * Holds a fixed byte blob and hands it, with an integer table and an integer key, to a shared
 * static helper that rebuilds the bytes when Data is called. The Base64 text is parsed once,
 * during static initialization, so every call to Data works from the same source array.
 * IsPopulated gates the helper call; because it is readonly and set to true, Data reaches the
 * helper each time.
 */
namespace UnityEngine.Purchasing.Security {
    public class AppleTangle
    {
        /// <summary>
        /// Converted while the class is initialized, so malformed Base64 would surface as a
        /// TypeInitializationException on first access to this class.
        /// </summary>
        private static byte[] data = System.Convert.FromBase64String("lpiR1IeAlZqQlYaQ1ICRhpmH1JX8qsR29eXy96Hp1PB29fzEdvXwxIu1XGwNJT6SaNCf5SRXTxDv3jfr3nK8cgP59fXx8fTElsX/xP3y96GDg9qVhISYkdqXm5nblYSEmJGXlcTl8veh8P7n/rWEhJiR1L2al9rFRcSsGK7wxnicR3vpKpGHC5OqkUjJ0pPUfseeA/l2OyofV9sNp56vkMJtuNmMQxl4bygHg28GgiaDxLs163F3ce9tybPDBl1vtHrYIEVk5izUt7XEdvXWxPny/d5yvHID+fX19UHOWQD7+vRm/0XV4tqAIcj5L5biwcbFwMTHwq7j+cfBxMbEzcbFwMTUlZqQ1JeRhoCdkp2XlYCdm5rUhISYkdS3kYaAnZKdl5WAnZua1LWBe4d1lDLvr/3bZkYMsLwElMxq4QHzGInNd3+n1CfMMEVLbrv+nwvfCDSXx4MDzvPYoh8u+9X6Lk6H7btBhpWXgJ2XkdSHgJWAkZmRmoCH2sSmkZidlZqXkdSbmtSAnJ2H1JeRhpqQ1JebmpCdgJ2bmofUm5LUgYeR0BYfJUOEK/uxFdM+BZmMGRNB4+OOxHb1gsT68veh6fv19Qvw8Pf29dq0UgOzuYv8qsTr8veh6dfw7MTidvX08v3ecrxyA5eQ8fXEdQbE3vL7ackH373c7jwKOkFN+i2q6CI/yeLE4PL3ofD35/m1hISYkdSmm5uAXCiK1sE+0SEt+yKfIFbQ1+UDVVixiuu4n6RitX0wgJb/5He1c8d+ddLE0PL3ofD/5+m1hISYkdS3kYaA+fL93nK8cgP59fXx8fT3dvX19KjY1JeRhoCdkp2XlYCR1ISbmJ2Xjb0sgmvH4JFVg2A92fb39fT1V3b1jdSVh4eBmZGH1JWXl5GEgJWal5F/7X0qDb+YAfNf1sT2HOzKDKT9J5iR1L2al9rF0sTQ8veh8P/n6bWE28R1N/L83/L18fHz9vbEdULudUdD70lnttDm3jP76UK5aKqXPL9044Cdkp2XlYCR1JaN1JWajdSElYaAnZKdl5WAnZua1LWBgJybhp2AjcXyxPvy96Hp5/X1C/DxxPf19QvE6dSbktSAnJHUgJyRmtSVhISYnZeVLcKLNXOhLVNtTca2DywhhWqKVab83/L18fHz9vXi6pyAgISHztvbg/Dy5/ahp8XnxOXy96Hw/uf+tYSESgCHbxomkPs/jbvALFbKDYwLnzyTe/xA1AM/WNjUm4RCy/XEeEO3O2FqjvhQs3+vIOLDxz8w+7k64J0lgJybhp2AjcXixODy96Hw9+f5tYSQwdfhv+Gt6UdgAwJoajukTjWspF9XhWazp6E1W9u1RwwPF4Q5Ele4Pe2GAan6IYurbwbR906he7mp+QXEdvBPxHb3V1T39vX29vX2xPny/etlL+qzpB/xGaqNcNkfwlajuKEYhJiR1Kabm4DUt7XE6uP5xMLEwMZ04N8knbNggv0KAJ952rRSA7O5i61T8f2I47Si5eqAJ0N/18+zVyGb8fT3dvX79MR29f72dvX19BBlXf3Hwq7ElsX/xP3y96Hw8uf2oafF5/L3oen68OLw4N8knbNggv0KAJ95pF5+IS4QCCT988NEgYHV");
        private static int[] order = new int[] { 42,33,17,33,36,9,26,56,48,49,13,23,56,45,36,55,51,57,46,38,43,53,28,31,34,28,56,54,28,45,47,44,54,40,51,40,37,59,39,44,45,41,58,45,57,50,53,53,49,50,51,57,58,55,56,56,58,59,59,59,60 };
        private static int key = 244;

        public static readonly bool IsPopulated = true;

        public static byte[] Data() {
        	// When the class carries no data, callers get null instead of an array and must check
        	// for it.
        	if (IsPopulated == false)
        		return null;
            return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
