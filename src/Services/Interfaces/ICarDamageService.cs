/*
 * Async contract for listing one car's damage records and for adding, updating or deleting a
 * record, with a bool result for each write.
 */
using SolveVel.BlazorApp.Data;

namespace SolveVel.BlazorApp.Services.Interfaces
{
    public interface ICarDamageService
    {
        Task<IEnumerable<CarDamage>> GetAllByCarIdAsync(int carId);
        Task<bool> AddAsync(CarDamage carDamage);
        Task<bool> UpdateAsync(CarDamage carDamage);
        Task<bool> DeleteAsync(CarDamage carDamage);
    }
}
