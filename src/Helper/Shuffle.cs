using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Helper
{
    public class Shuffle
    {
        /// <summary>
        /// The items in a random order. The order is drawn again each time the result is walked.
        /// </summary>
        public IEnumerable<T> Generate<T>(T[] items) => items.OrderBy(item => Random.value);
    }
}
