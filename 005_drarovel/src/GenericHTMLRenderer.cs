/*
 * Holds an HTML template and a scope object and renders them on demand through
 * Template.RenderTemplate. The output reflects whatever both properties hold when ToHTML is
 * called.
 */
namespace drarovel
{
    internal class GenericHTMLRenderer : IHTMLRenderer
    {

        public object HTMLScope { get; set; }
        public string HTMLTemplate { get; set; }

        public GenericHTMLRenderer(string template, object scope)
        {
            HTMLTemplate = template;
            HTMLScope = scope;
        }


        public object GetHTMLScope()
        {
            return HTMLScope;
        }

        public string ToHTML()
        {
            return Template.RenderTemplate(HTMLTemplate, HTMLScope);
        }
    }
}
