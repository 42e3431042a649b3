// Imported by the admin services; it declares no types yet.
namespace PelteDor.Application.Interfaces { }
