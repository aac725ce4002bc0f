/*
 * Bindable book page with an id and a missing flag, and GetBook makes a fresh set of ten pages.
 */
namespace Taiwu.Class
{
    public class BookPage : BindableBase
    {
        private int _Id;
        private bool _IsMissing;
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                SetProperty(ref _Id, value);
            }
        }
        public bool IsMissing
        {
            get
            {
                return _IsMissing;
            }
            set
            {
                SetProperty(ref _IsMissing, value);
            }
        }

        /// <summary>
        /// Pages get ids 0 to 9 in order and start with IsMissing false. Each call returns new
        /// objects, so two books never share pages.
        /// </summary>
        public static BookPage[] GetBook()
        {
            var bookPages = new BookPage[10];
            for (int i = 0; i < 10; i++)
            {
                bookPages[i] = new BookPage { Id = i };
            }
            return bookPages;
        }
    }
}
