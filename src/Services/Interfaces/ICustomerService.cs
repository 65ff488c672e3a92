/*
 * Async contract for customers: listing them all, looking one up by id, and adding, updating or
 * deleting one with a bool result.
 */
using SolveVel.BlazorApp.Data;

namespace SolveVel.BlazorApp.Services.Interfaces
{
    public interface ICustomerService
    {
        Task<IEnumerable<Customer>> GetAllAsync();
        Task<Customer> GetByIdAsync(int customer);
        Task<bool> AddAsync(Customer customer);
        Task<bool> UpdateAsync(Customer customer);
        Task<bool> DeleteAsync(Customer customer);
    }
}
