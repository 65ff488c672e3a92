/*
 * Async contract for car data: a full list, a lookup by id, a reservation summary, two
 * availability queries over a pair of dates, and add, update and delete operations that each
 * return a bool.
 */
using SolveVel.BlazorApp.Data;

namespace SolveVel.BlazorApp.Services.Interfaces
{
    public interface ICarService
    {
        Task<IEnumerable<Car>> GetAllAsync();
        Task<Car> GetByIdAsync(int car);
        Task<CarReservationSummary> GetCarReservationSummary();
        Task<IEnumerable<Car>> GetAvailableCarsByPickupAndDropoffDate(DateTime pickUpDate, DateTime dropOffDate);
        Task<IEnumerable<Car>> GetAvailableCarsByBetweenTwoDates(DateTime startDate, DateTime endDate);
        Task<bool> AddAsync(Car car);
        Task<bool> UpdateAsync(Car car);
        Task<bool> DeleteAsync(Car car);
    }
}
