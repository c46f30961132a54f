// Stand-in for the suite's book function: records what NetCommunity asks of it.
namespace PriviZo.Functions.Books
{
    internal class Books
    {
        public Books(object iphone, object resource) { }
        public void AddToDownList(string address, string fileName, long bookId, string author, bool show) { FunctionLog.Write("Books.AddToDownList", address, fileName, bookId, author, show); }
    }

    internal class AddForm
    {
        private readonly string file;
        public AddForm(object iphone, object resource, string folder, string file) { this.file = file; }
        public void Show() { FunctionLog.Write("AddForm.Show", file); }
    }
}
