using System.Linq;

namespace ViewModel.Filters
{
    public static class FilterFactory
    {
        /// <summary>
        /// 이름에 맞는 새 필터 생성
        /// </summary>
        /// <param name="name">필터 이름</param>
        /// <returns>생성 된 필터</returns>
        public static FilterViewModel Create(string name)
        {
            // Throws if no registered filter has this name. The clone keeps callers from sharing
            // the registered instance and its parameters.
            return FilterCollection.FilterLists.First(x => x.Name == name).Clone();
        }
    }
}
