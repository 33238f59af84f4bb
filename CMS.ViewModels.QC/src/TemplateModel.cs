/*
 * Wraps a QCTemplate in SelectableItem and passes the template's Check value as the second base
 * argument.
 */
using CMS.Model;
using CMS.WPF.MVVM;

namespace CMS.ViewModels.QC
{
    public class TemplateModel : SelectableItem<QCTemplate>
    {
        public TemplateModel(QCTemplate item)
            : base(item, item.Check)
        {

        }
    }
}
