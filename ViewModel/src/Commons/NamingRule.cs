using System.Collections.Generic;
using System.Linq;

namespace ViewModel.Commons
{
    public static class NamingRule
    {
        /// <summary>
        /// 기존 이름과 겹치지 않는 새 이름
        /// </summary>
        /// <param name="names">기존 이름들</param>
        /// <param name="name">원하는 이름</param>
        /// <returns>겹치지 않으면 그 이름, 겹치면 가장 작은 빈 번호를 붙인 이름</returns>
        public static string NewName(IEnumerable<string> names, string name)
        {
            // Duplicate entries in names are harmless because the HashSet drops them.
            var existing = new HashSet<string>(names);
            if (!existing.Contains(name))
            {
                return name;
            }

            // Numbers are appended with no separator, starting at 1; with "A" and "A1" taken, the
            // result is "A2".
            int number = 1;
            while (existing.Contains(name + number))
            {
                number++;
            }
            return name + number;
        }
    }
}
