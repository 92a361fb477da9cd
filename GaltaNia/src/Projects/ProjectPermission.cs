using System;
using System.Linq;
using System.Threading.Tasks;
using GaltaNia.Orders;

[assembly: Xamarin.Forms.Dependency(typeof(GaltaNia.Projects.ProjectPermission))]

namespace GaltaNia.Projects
{
    /// <summary>
    /// Rights on a project's notes.
    /// </summary>
    public enum PermissionList
    {
        Work_Note_Add_Edit,
        Production_Note_Add_Edit
    }

    /// <summary>
    /// Whether the signed-in user holds a right on a lead or order.
    /// </summary>
    public interface IPermission
    {
        Task<bool> IsPermissionGranted(Guid projectId, PermissionList permission);
    }

    /// <summary>
    /// The customer is the only role of this app and holds every right on the leads and orders
    /// listed as theirs.
    /// </summary>
    public class ProjectPermission : IPermission
    {
        public async Task<bool> IsPermissionGranted(Guid projectId, PermissionList permission)
        {
            var projects = await Registry.Get<IOrderService>().GetAllCustomerOrders();
            return projects.Any(p => p.LeadId == projectId || p.OrderId == projectId);
        }
    }
}
