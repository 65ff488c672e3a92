/*
 * Async contract for car exemptions, listing all of them or one car's, and adding, updating or
 * deleting one with a bool result.
 */
using SolveVel.BlazorApp.Data;

namespace SolveVel.BlazorApp.Services.Interfaces
{
    public interface ICarExemptionService
    {
        Task<IEnumerable<CarExemption>> GetAllAsync();
        Task<IEnumerable<CarExemption>> GetAllByCarIdAsync(int carId);
        Task<bool> AddAsync(CarExemption carExemption);
        Task<bool> UpdateAsync(CarExemption carExemption);
        Task<bool> DeleteAsync(CarExemption carExemption);
    }
}
