using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace SA.Command
{
    public static class PropertyChangedHelper
    {
        /// <summary>
        /// Raises handler for the property named by propertyExpression, for example () => Progress.
        /// Does nothing when handler is null.
        /// </summary>
        public static void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression, object sender, PropertyChangedEventHandler handler)
        {
            if (handler == null)
                return;
            var member = (MemberExpression)propertyExpression.Body;
            handler(sender, new PropertyChangedEventArgs(member.Member.Name));
        }
    }
}
