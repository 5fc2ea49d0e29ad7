namespace MemoPlugin
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Gets the value of a property path such as "Size" or "Size.Width".
        /// </summary>
        /// <param name="obj">Object to start from.</param>
        /// <param name="path">Property names separated by dots.</param>
        /// <returns>Property value.</returns>
        public static object GetPropValue(this object obj, string path)
        {
            foreach (var name in path.Split('.'))
            {
                // "Size.Width" reads Size, then its Width. An unknown name makes GetProperty
                // return null, so this line throws.
                obj = obj.GetType().GetProperty(name).GetValue(obj, null);
            }

            return obj;
        }
    }
}
