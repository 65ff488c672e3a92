/*
 * Stores one damage photo as raw bytes with its file name, tied to its damage record by
 * CarDamageId.
 */
namespace SolveVel.BlazorApp.Data
{
    public class CarDamagePicture
    {
        public int Id { get; set; }
        public int CarDamageId { get; set; }
        public byte[] Bytes { get; set; }
        public string FileName { get; set; }

        public virtual CarDamage CarDamage { get; set; }
    }
}
