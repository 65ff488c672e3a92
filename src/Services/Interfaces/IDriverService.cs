/*
 * Async contract for drivers: listing them all, looking one up by id, and adding, updating or
 * deleting one with a bool result.
 */
using SolveVel.BlazorApp.Data;

namespace SolveVel.BlazorApp.Services.Interfaces
{
    public interface IDriverService
    {
        Task<IEnumerable<Driver>> GetAllAsync();
        Task<Driver> GetByIdAsync(int driver);
        Task<bool> AddAsync(Driver driver);
        Task<bool> UpdateAsync(Driver driver);
        Task<bool> DeleteAsync(Driver driver);
    }
}
